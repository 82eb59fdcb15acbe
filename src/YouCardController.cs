/*
 * Fills the local player's card with the undeducted skirmish rating, the nickname when a text
 * field is assigned, and a default icon chosen from the nickname.
 */
using UnityEngine;
using UnityEngine.UI;

public class YouCardController : MonoBehaviour, IHasRating {

	[SerializeField] Text ratingText;
	[SerializeField] Image profilePicture;
	[SerializeField] Text nickname;

	// Use this for initialization
	void Start () {
		ratingText.text = string.Empty + Singleton<SkirmishRatingManager> .Instance.getUndeductedRating();
		setDefaultPicture ();
		if (nickname != null) {
			nickname.text = Singleton<PlayfabManager> .Instance.getNickname ();
		}
	}

	private void setDefaultPicture() {
		profilePicture.sprite = PlayerIconsSettings.getSettings().getDefaultIcon(Singleton<PlayfabManager>.Instance.getNickname());
		profilePicture.enabled = true;
	}

	/// <summary>
	/// Answers IHasRating with getRating, while the card text shows getUndeductedRating.
	/// </summary>
	public int getRating() {
		return Singleton<SkirmishRatingManager> .Instance.getRating ();
	}
}

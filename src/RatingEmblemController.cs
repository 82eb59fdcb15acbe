/*
 * Shows a rating as an emblem by mapping it to a bracket and setting the Animator's metal flags
 * and star count. Emblems for the local player fetch their rating in Awake, and the last rating is
 * applied again whenever the object is enabled.
 */
using UnityEngine;

public class RatingEmblemController : MonoBehaviour {

	[SerializeField] private Animator animator;
	[SerializeField] private bool localPlayer;

	/// <summary>
	/// -1 marks that no rating has been shown yet.
	/// </summary>
	private int rating = -1;


	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor, which fills in the
	/// Animator on the same object.
	/// </summary>
	void Reset(){
		animator = GetComponent<Animator>();
	}

	private void Awake(){
		if (localPlayer) {
			showRating (Singleton<SkirmishRatingManager>.Instance.getUndeductedRating());
		}
	}

	private void OnEnable(){
		if (rating != -1) {
			showRating (rating);
		}
	}

	public void showRating(int rating){
		this.rating = rating;
		RatingBracket bracket = Singleton<SkirmishRatingManager> .Instance.getBracket (rating);
		// Brackets outside these twelve leave the animator untouched.
		switch (bracket) {
		case RatingBracket.BRONZE1:
			setEmblem ("bronze", 1);
			break;
		case RatingBracket.BRONZE2:
			setEmblem ("bronze", 2);
			break;
		case RatingBracket.BRONZE3:
			setEmblem ("bronze", 3);
			break;
		case RatingBracket.BRONZE4:
			setEmblem ("bronze", 4);
			break;
		case RatingBracket.SILVER1:
			setEmblem ("silver", 1);
			break;
		case RatingBracket.SILVER2:
			setEmblem ("silver", 2);
			break;
		case RatingBracket.SILVER3:
			setEmblem ("silver", 3);
			break;
		case RatingBracket.SILVER4:
			setEmblem ("silver", 4);
			break;
		case RatingBracket.GOLD1:
			setEmblem ("gold", 1);
			break;
		case RatingBracket.GOLD2:
			setEmblem ("gold", 2);
			break;
		case RatingBracket.GOLD3:
			setEmblem ("gold", 3);
			break;
		case RatingBracket.GOLD4:
			setEmblem ("gold", 4);
			break;
		}

	}

	private void setEmblem(string color, int stars){
		// Exactly one metal flag ends up true: ("gold", 3) sets gold, clears silver and bronze,
		// and sets stars to 3.
		animator.SetBool ("silver", color == "silver");
		animator.SetBool ("bronze", color == "bronze");
		animator.SetBool ("gold", color == "gold");

		animator.SetInteger ("stars", stars);
	}
}

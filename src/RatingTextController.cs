/*
 * Writes the player's skirmish rating into a text once, when the scene starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatingTextController : MonoBehaviour {

	[SerializeField] private Text txt;

	// Use this for initialization
	void Start () {
		txt.text = string.Empty + Singleton<SkirmishRatingManager> .Instance.getRating ();
	}
}

/*
 * Slides a side soldier horizontally between minX and maxX according to the screen's aspect ratio,
 * recomputed every frame.
 */
using UnityEngine;

public class mLobbySideSoldierPositionController : MonoBehaviour {

	[SerializeField] private float minX;
	[SerializeField] private float maxX;

	private RectTransform rekt;

	// Use this for initialization
	void Awake () {
		rekt = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
		// t = (aspect - 1) * 1.4, floored at 0 and clamped to 1 by Lerp: 4:3 goes 0.47 of the way,
		// 16:9 reaches maxX, and portrait stays at minX.
		float diff = (float)Screen.width / (float)Screen.height;
		diff--;
		if (diff < 0f) {
			diff = 0f;
		}
		diff *= 1.4f;
		rekt.anchoredPosition = new Vector2(Mathf.Lerp( minX, maxX, diff),rekt.anchoredPosition.y);
	}
}

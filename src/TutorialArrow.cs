/*
 * Singleton arrow that jumps to a tutorial element's arrowSpot after a delay counted in real time,
 * so a paused time scale does not hold it back. Each Show call cancels any pending appearance and
 * hides the arrow before anything else.
 */
using UnityEngine;
using System.Collections;

public class TutorialArrow : MonoBehaviour
{
	[SerializeField]
    RectTransform arrowT;
	[SerializeField]
	GameObject arrowGO;

	Color normalColor;

	Camera camera;

	private TutorialElement targetElement;

	private static TutorialArrow instance;
	public static TutorialArrow Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// The most recently enabled arrow becomes Instance.
	/// </summary>
	void OnEnable() {
		instance = this;
    }

	/// <summary>
	/// On editor reset, the first child is taken as the arrow.
	/// </summary>
	void Reset() {
		arrowT = transform.GetChild(0).GetComponent<RectTransform>();
		arrowGO = arrowT.gameObject;
	}

	void Awake()
	{
		arrowGO.SetActive(false);
		camera = Camera.main;
	}

	public void PointAt(TutorialElement element, float arrowDelay) {
		targetElement = element;

		Show(true, arrowDelay);
	}

	public void Show(bool b = true, float delay = 1f) {
		StopAllCoroutines();

		Debug.LogWarning("Show Arrow: " + b + ", delay = " + delay);
		arrowGO.SetActive(false);

		if (b) {
			StartCoroutine(ShowWithDelay(b, delay));
		}
	}
		
	void UpdateArrowPosition() {
		RectTransform elPos = targetElement.arrowSpot;

		arrowT.position = elPos.position;
		arrowT.rotation = elPos.rotation;
	}

	IEnumerator ShowWithDelay(bool b, float delay) {
		yield return new WaitForSecondsRealtime(delay);

		// The position is read only when the arrow appears, not on every frame.
		UpdateArrowPosition();
		arrowGO.SetActive(b);
	}

	public void Hide() {
		Show(false);
	}
}

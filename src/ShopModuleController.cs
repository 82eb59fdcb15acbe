/*
 * Sizes a shop module to the screen and animates changes to its height. scaleParent scales the
 * module uniformly so its width fits a 700-unit-high reference screen, with a margin and a cap. It
 * then sets the parent's height to the scaled height so the surrounding layout reserves the right
 * space. changeSize queues a height change that a coroutine applies at 400 units per second,
 * rescaling every frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShopModuleController : MonoBehaviour {

	private const float WIDTH_OFFSET = 150f;
	private const float MAX_WIDTH = 1050f;
	private const float resizingSpeed = 400f;

	private IEnumerator resizingRoutine;
	private RectTransform rect;
	private float deltaSize;

	protected virtual void Awake() {
		rect = GetComponent<RectTransform>();
		scaleParent();
	}

	protected void scaleParent() {
		// Screen width in 700-high units. At 1024x768 this is about 933, which becomes 783 after
		// the offset. At 1920x1080 it is about 1244, which gives 1094, capped at 1050.
		float aspectRatio = Screen.width / (Screen.height / 700.0f);
		float width = aspectRatio - WIDTH_OFFSET;
		if (width > MAX_WIDTH) {
			width = MAX_WIDTH;
		}
		float changeX = width / rect.sizeDelta.x;
		transform.localScale = new Vector3(changeX, changeX, 1f);
		// Parent width delta is left at 0; only its height follows the scaled module.
		transform.parent.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, rect.sizeDelta.y * changeX);
	}

	protected void changeSize(float deltaSize) {
		if (resizingRoutine != null) {
			StopCoroutine(resizingRoutine);
		}
		// Adds to the amount still pending, so a call during a resize extends it instead of
		// discarding the remainder.
		this.deltaSize += deltaSize;
		resizingRoutine = changeSizeRoutine();
		StartCoroutine(resizingRoutine);
	}

	private IEnumerator changeSizeRoutine() {

		// Each frame moves the height 400*deltaTime toward the target and stops once the pending
		// amount crosses zero. The last step can overshoot by up to one frame's step.
		while (true) {
			yield return null;
			if (deltaSize > 0f) {
				deltaSize -= resizingSpeed * Time.deltaTime;
				rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.y + resizingSpeed * Time.deltaTime);
				scaleParent();
				if (deltaSize <= 0f) {
					yield break;
				}
			} else if (deltaSize < 0f) {
				deltaSize += resizingSpeed * Time.deltaTime;
				rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.y - resizingSpeed * Time.deltaTime);
				scaleParent();
				if (deltaSize >= 0f) {
					yield break;
				}
			} else {
				yield break;
			}
		}
	}
}

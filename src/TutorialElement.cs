/*
 * Marks a tutorial target; on editor reset with no arrowSpot, it spawns one from a Resources
 * prefab five world units to its left.
 */
using UnityEngine;

public class TutorialElement : MonoBehaviour
{
	public RectTransform arrowSpot;

	void Reset() {
		if (arrowSpot == null) {
			GameObject arrow = GameObject.Instantiate(Resources.Load<GameObject>("arrowSpot"));
			arrow.transform.SetParent(transform, false);
			arrow.name = "arrowSpot";

			Vector3 pos = transform.position;
			pos.x -= 5;
			arrow.transform.position = pos;
			arrow.transform.localScale = Vector3.one;

			arrowSpot = arrow.GetComponent<RectTransform>();
		}
	}
}

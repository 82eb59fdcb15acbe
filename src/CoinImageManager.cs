/*
 * Publishes itself as the static instance, reports the world-space centre of its rect, and plays
 * the parent's Animation when Grow is called.
 */
using UnityEngine;

public class CoinImageManager : MonoBehaviour {

	public static CoinImageManager instance;
	public RectTransform coinsText;

	RectTransform rct;

	void Awake()
	{
		CoinImageManager.instance = this;
		rct = GetComponent<RectTransform>();
	}

	public Vector3 getWorldPos()
	{
		return rct.TransformPoint(rct.rect.center);
	}
	
	public void Grow () {
		transform.parent.GetComponent<Animation>().Play ();
    }
}

/*
 * On Awake, tints this object's Image, or failing that its Text, black at 30% opacity.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonColorSetter : MonoBehaviour
{

	// Use this for initialization
	void Awake()
	{
		Color color = new Color(0f, 0f, 0f);
		color.a = 0.3f;

		if (GetComponent<Image>())
		{
			GetComponent<Image>().color = color;
		}
		else
		if (GetComponent<Text>())
		{
			GetComponent<Text>().color = color;
		}
	}
}

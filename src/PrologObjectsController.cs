/*
 * Switches prologue objects: disableObjects(true) turns cinematic objects off and gameplay objects
 * on, and false does the reverse.
 */
using UnityEngine;

public class PrologObjectsController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; holds the last instance to wake.
	/// </summary>
	public static PrologObjectsController instance;

	[SerializeField]
	private GameObject[] cinematicsObjects;

	[SerializeField]
	private GameObject[] gameplayObjects;

	void Awake()
	{
		instance = this;
	}

	public void disableObjects(bool cinematicsShown)
	{
		foreach(GameObject go in cinematicsObjects)
		{
            go.SetActive(!cinematicsShown);
        }

        foreach (GameObject go in gameplayObjects)
		{
                go.SetActive(cinematicsShown);
        }
	}
}

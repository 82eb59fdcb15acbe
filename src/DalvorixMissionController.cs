/*
 * Starts the Dalvorix mission. Round 1 plays a story: it disables the cinematic objects, puts the
 * camera at x = 199 and shows story cards over paused time. It then turns Dalvorix right, triggers
 * his lever animation, switches the lever on, opens every right cage and reports the preview ended
 * seven seconds later. Other rounds start the boss staging and mark the right cages as already
 * open.
 */
using UnityEngine;
using System.Collections;

public class DalvorixMissionController : MonoBehaviour
{
	[SerializeField]
	CardTipController[] storyCards;

	[SerializeField]
	private GameObject[] cinematicDisabledObjects;

	[SerializeField]
	private Animator rightLever;

	[SerializeField] 
	EnemyCageController[] rightCages;

	void Start()
	{
		if(SingleplayerGameController.getInstance().getCurrentRound() == 1)
		{
			StartCoroutine(storyRoutine());
		}
		else
		{
			DalvorixBossController.instance.startStaging();
			foreach(EnemyCageController c in rightCages)
			{
				c.setGateAlreadyOpened();
			}
		}
	}

	IEnumerator storyRoutine()
	{
		foreach(GameObject go in cinematicDisabledObjects)
		{
			go.SetActive(false);
		}

		GameObject dalvorix = DalvorixBossController.instance.gameObject;
		// Only x is set here; y is kept, and the two-argument Vector3 sets z to 0.
		CameraController.instance.gameObject.transform.position = new Vector3(199f, CameraController.instance.gameObject.transform.position.y);

		yield return new WaitForSeconds(1f);

		GameTimeController.instance.pauseTime(true);

		CardTipsController.showTips(storyCards, delegate
		{
			GameTimeController.instance.pauseTime(false);
		});

		yield return new WaitForSeconds(.5f);
		dalvorix.GetComponent<UnitRotator>().setFacingRight(true, 1);
		yield return new WaitForSeconds(.5f);
		dalvorix.GetComponent<Animator>().SetTrigger("lever");
		yield return new WaitForSeconds(.35f);
		rightLever.GetComponent<Animator>().SetBool("on", true);
		foreach(EnemyCageController c in rightCages)
		{
			c.openGate();
		}

		yield return new WaitForSeconds(7f);

		SingleplayerGameController.getInstance().previewEnded();
	}
}

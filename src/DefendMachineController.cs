/*
 * Machine the player defends. On start it shows the defend time and pushes its level to every
 * level-scalable child, inactive ones included. On death it plays the destroyed animation, hides
 * the health bar, makes the camera follow it and kills the current player three seconds later.
 */
using UnityEngine;

public class DefendMachineController : MonoBehaviour, Dieable
{
	[SerializeField]
	private Animator machineAnimator;

	[SerializeField]
	private int defendTime;

	[SerializeField]
	private GameObject healthbar;

	[SerializeField]
	private int level = 1;

	void Start()
	{
		UiManager.getInstance().showDefendingTime(defendTime);

		IUnitLevelScalable[] unitComponents = GetComponentsInChildren<IUnitLevelScalable>(true);

		foreach (IUnitLevelScalable unitComponent in unitComponents)
		{
			unitComponent.setLevel(level);
		}
	}

	public void onDie(bool showAnimation = true)
	{
		machineAnimator.SetTrigger("destroyed");
		healthbar.SetActive(false);

		CameraController.instance.setSmoothFollowTarget(transform);

		Invoke("end", 3f);
	}

	public void onDieFinal()
	{

	}

	void end()
	{
		SingleplayerGameController.getInstance().KillCurrentPlayer();
	}
}

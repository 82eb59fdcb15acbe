/*
 * Plays the Dalvorix prologue machine. startMachine schedules two cloning cycles with timed Invoke
 * calls. Each cycle triggers the start animation, turns the machine's cloning flag on one second
 * later, activates a clone and later turns the flag off.
 */
using UnityEngine;

public class DalvorixPrologController : MonoBehaviour
{
	public static DalvorixPrologController instance;

	private Animator animator;

	[SerializeField]
	private Animator machineAnimator;

	[SerializeField]
	private GameObject spawnedClone;

	[SerializeField]
	private GameObject spawnedClone2;

	void Awake()
	{
		instance = this;
		animator = GetComponent<Animator>();
	}

	public void startMachine()
	{
		startMachineAnim();
		Invoke("spawnClone", 2f);
		Invoke("machineStopped", 3f);

		Invoke("startMachineAnim", 3.5f);
		Invoke("spawnClone", 4.15f);
		Invoke("machineStopped", 6f);
	}

	void startMachineAnim()
	{
		animator.SetTrigger("startMachine");
		Invoke("machineStarted", 1f);
	}

	void machineStarted()
	{
		machineAnimator.SetBool("cloning", true);
	}

	void machineStopped()
	{
		machineAnimator.SetBool("cloning", false);
	}

	/// <summary>
	/// The first call, at 2 s, activates spawnedClone; the second, at 4.15 s, finds it already
	/// active and activates spawnedClone2.
	/// </summary>
	void spawnClone()
	{
		if(!spawnedClone.activeInHierarchy)
		{
			spawnedClone.SetActive(true);
		}
		else
		{
			spawnedClone2.SetActive(true);
		}
	}

	public void performBeep()
	{
		Singleton<mSfxManager>.Instance.playClip(mSfxClip.BEEP, .3f);
	}
}

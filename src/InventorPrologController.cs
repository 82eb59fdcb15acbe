/*
 * Prologue escape of the inventor. Once the camera's x is at or below startFleeCameraPosition, the
 * inventor runs left, jumps at jumpPosition and stops at stopPosition. He then turns right, starts
 * the machine animation and calls OnStartCloning half a second later.
 */
using UnityEngine;
using System.Collections;

public class InventorPrologController : MonoBehaviour
{
	private Animator animator;
	/// <summary>
	/// Set at the start of fleeRoutine so FixedUpdate starts the routine only once.
	/// </summary>
	private bool fled;

	[SerializeField]
	private float startFleeCameraPosition;

	[SerializeField]
	private float jumpPosition;

	[SerializeField]
	private float stopPosition;

	void Awake()
	{
		animator = GetComponent<Animator>();
	}

	void FixedUpdate()
	{
		if(!fled)
		{
			if(CameraController.instance.gameObject.transform.position.x <= startFleeCameraPosition)
			{
				StartCoroutine(fleeRoutine());
			}
		}
	}

	IEnumerator fleeRoutine()
	{
		fled = true;

		GetComponent<UnitRotator>().setFacingRight(false, 1);
		animator.SetBool("flee", true);
		GetComponent<Rigidbody2D>().velocity = new Vector2(-6.5f, 0);

		while (transform.position.x > jumpPosition)
		{
			yield return null;
		}
		// Jump launch of 6 left and 20 up; the next loop waits on x alone, not on landing.
		GetComponent<Rigidbody2D>().velocity = new Vector2(-6f, 20);
		animator.SetBool("run", true);
		animator.SetBool("flee", false);
		while (transform.position.x > stopPosition)
		{
			yield return null;
		}
		animator.SetBool("run", false);
		GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
		yield return new WaitForSeconds(.25f);
		GetComponent<UnitRotator>().setFacingRight(true, 1);
		animator.SetTrigger("startMachine");

		yield return new WaitForSeconds(.5f);

		MainGameController.instance.OnStartCloning();
	}

	public void performBeep()
	{
		Singleton<mSfxManager>.Instance.playClip(mSfxClip.BEEP, .45f);
	}
}

/*
 * Animation and sound hooks for a scripted character; flee faces it right, sends it rightward at 5
 * units per second and removes it five seconds later.
 */
using UnityEngine;

public class DalvorixController : MonoBehaviour {
	public void flee() {
		GetComponent<UnitRotator>().setFacingRight(true);
		GetComponent<Animator>().SetBool("flee", true);
		GetComponent<Rigidbody2D>().velocity = new Vector2(5, 0);
		// Invoke looks up destroyDalvorix by name, so renaming that method silently stops the
		// removal.
		Invoke("destroyDalvorix", 5);
	}

	void destroyDalvorix ()
	{
		Destroy(gameObject);
	}

	public void startMachine() {
		GetComponent<Animator>().SetTrigger("startMachine");
	}

	public void performBeep() {
		Singleton<mSfxManager>.Instance.playClip(mSfxClip.BEEP, 0.3f);
	}
}

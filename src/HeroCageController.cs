/*
 * Opens the hero cage by setting its animator's opened flag, and plays a squeak sound when
 * performSqueek is called.
 */
using UnityEngine;

public class HeroCageController : MonoBehaviour
{
	public static HeroCageController instance;

	void Awake()
	{
		instance = this;
	}

	public void openCage()
	{
		GetComponent<Animator>().SetBool("opened", true);
	}

	public void performSqueek()
	{
		Singleton<mSfxManager>.Instance.playClip(mSfxClip.SQUEEK, .9f);
	}
}

/*
 * Counts a defend mission down in whole seconds on a text label and calls OnGameWon when the count
 * reaches zero; 75 seconds first shows as 1:15.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DefendMissionTimerController : MonoBehaviour
{
	[SerializeField]
	private Text text;

	public void setTimer(float defendTime)
	{
		gameObject.SetActive(true);
		StartCoroutine(timerRoutine(defendTime));
	}

	public void hide(bool hide)
	{
		// Hides by scaling x to zero rather than deactivating the object, because deactivation
		// would stop the countdown coroutine.
		transform.localScale = new Vector3( hide ? 0 : 1, 1f, 1f);
	}

	IEnumerator timerRoutine(float time)
	{
		int timeLeft = (int)time;
		setText(timeLeft);

		while (timeLeft > 0)
		{
			yield return new WaitForSeconds(1f);
			timeLeft--;
			setText(timeLeft);
		}

		text.text = "0:00";
		MainGameController.instance.OnGameWon(0f);
	}

	void setText(int seconds)
	{
		// Zero is shown as 0:01, so the last loop tick never reads 0:00; the final 0:00 is written
		// directly after the loop.
		if (seconds == 0f)
		{
			seconds = 1;
		}

		int minutes = seconds / 60;
		seconds %= 60;

		string secondsString = "" + seconds;

		while (secondsString.Length < 2)
		{
			secondsString = "0" + secondsString;
		}

		text.text = minutes + ":" + secondsString;
	}
}

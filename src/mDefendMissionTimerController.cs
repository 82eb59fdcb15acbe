/*
 * Counts down the defend time against round time and shows minutes and seconds. When time runs out
 * it shows 0:00, only the host reports the win, and the countdown stops.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class mDefendMissionTimerController : MonoBehaviour
{
  private float defendTime;

  [SerializeField]
  Text text;

  public void setTimer(float defendTime)
  {
    this.defendTime = defendTime;
    gameObject.SetActive(true);
  }

  public void hide(Boolean hide)
  {
    // Hiding scales the width to zero instead of deactivating, so Update keeps counting.
    transform.localScale = new Vector3(hide ? 0 : 1,1,1);
  }

  void Update()
  {
    float timeToShow = defendTime - GameTimeController.instance.getCurrentRoundTime();
    setText((int)timeToShow);
    if (timeToShow < 0)
    {
      text.text = "0:00";
      if (ConnectionController.getInstance().isHost())
        MainGameController.instance.OnGameWon(GameTimeController.instance.getCurrentMissionTime());
      enabled = false;
    }
  }

  private void setText(int seconds)
  {
    // Truncation turns a final partial second into 0, which is shown as 0:01. For example, 0.7 s
    // left shows 0:01.
    if (seconds == 0)
      seconds = 1;
    
    int min = seconds / 60;
    seconds = seconds % 60;
    string strSeconds = "" + seconds;
    while (strSeconds.Length < 2)
      strSeconds = "0" + strSeconds;

    text.text = (min) + ":" + strSeconds;
  }
}

/*
 * Counts down a round's remaining time on screen, using scaled game time, and ends the round when
 * it runs out. Above 11 s it shows minutes and seconds once per second. From 11 s it switches the
 * animator to its low state, shows bare seconds and fires a change trigger 0.16 s before each
 * tick. E.g. a 45 s timer shows 0:45 down to 0:11, then 10 down to 1, and calls endRound after 45
 * s in all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SkirmishTimer : MonoBehaviour
{

    private TimeSpan defendTime;
    [SerializeField] private Text text;
    private Animator animator;

    public void setTimer(TimeSpan defendTime)
    {
        this.defendTime = defendTime;
        gameObject.SetActive(true);
        animator = GetComponent<Animator>();
        StartCoroutine(timingRoutine());
    }

    public void hide(bool hide)
    {
        // Scaling x to zero hides the timer without deactivating it, which would stop the
        // countdown coroutine.
        transform.localScale = new Vector3(hide ? 0 : 1, 1,1);
    }

    IEnumerator timingRoutine()
    {
        while (defendTime.TotalSeconds > 11)
        {
            setCurrentTime();
            yield return new WaitForSeconds(1);
            defendTime -= new TimeSpan(0, 0, 1);
        }

        animator.SetBool("low", true);
        setCurrentTime();
        yield return new WaitForSeconds(0.84f);

        yield return new WaitForSeconds(0.16f);
        defendTime-=new TimeSpan(0,0,1);
        text.text = ""+ defendTime.Seconds;


        while (defendTime.TotalSeconds > 1)
        {
            yield return new WaitForSeconds(0.84f);
            animator.SetTrigger("change");
            yield return new WaitForSeconds(0.16f);
            defendTime -= new TimeSpan(0, 0, 1);
            text.text = "" + defendTime.Seconds;
        }

        yield return new WaitForSeconds(0.84f);
        animator.SetTrigger("change");
        yield return new WaitForSeconds(0.16f);

        timeOut();
    }

    private void setCurrentTime()
    {
        // Seconds below 10 get a leading zero, e.g. 1:05.
        text.text = defendTime.Minutes + (defendTime.Seconds>9?":":":0") + defendTime.Seconds;
    }

    private void timeOut()
    {
        text.text = "Attacker ran out of time!";
        animator.SetTrigger("end");
        MultiplayerGameController.GetInstance().endRound();
    }

}

/*
 * Shows a dialog whose fill image fills over timeout seconds and then starts the next round.
 * nextRound can also be called directly; it stops the countdown first, so the round is not started
 * twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeathDialogController : MonoBehaviour {
    [SerializeField]
    private float timeout;
    [SerializeField]
    private Image fillImage;

    public void show() {
        gameObject.SetActive(true);
        StartCoroutine(timeoutRoutine());
    }

    public void hide() {
        gameObject.SetActive(false);
    }

    private IEnumerator timeoutRoutine() {
        float time = 0;
        while(time <= timeout) {
            // Unscaled delta keeps the countdown running even when Time.timeScale is 0. The fill
            // goes from 0 up to 1.
            time += Time.unscaledDeltaTime;
            fillImage.fillAmount = time / timeout;
            yield return null;
        }
        nextRound();
    }

    public void nextRound() {
        StopAllCoroutines();
        UiManager.getInstance().startNextRound();
    }

}

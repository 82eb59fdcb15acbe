/*
 * Shows a toast popup from a prefab that is created on first use and then reused. showMessage
 * first hides the current instance, which runs and clears any pending callback, then shows the new
 * text with its callback and extra wait time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class ToastMessageManager : MonoBehaviour {

    private const float WAIT_SEQUENCE_LENGTH = 0.83f;

    /// <summary>
    /// With one slot, the rotation in showMessage always returns to index 0, so each message
    /// replaces the one before it.
    /// </summary>
    private static ToastMessageManager[] instances = new ToastMessageManager[1];
    private static int currentInstance = 0;

    [SerializeField]
    private Text message;

    private float waitTime;

    private System.Action finishCallback;

    private Animator animator;

    private static float lastShowingTime;

    private void show(string msg, Action callback, float waitTime) {

        gameObject.SetActive(true);

        message.text = msg;

        this.waitTime = waitTime;

        animator = GetComponent<Animator>();

        finishCallback = callback;
    } 

    public void Hide() {
        if(finishCallback != null) {
            Action callback = finishCallback;
            finishCallback = null;
            callback();
        }
        gameObject.SetActive(false);
    }

    public void performStartWaiting() {
        StartCoroutine(prolongAnimationRoutine());
    }

    private IEnumerator prolongAnimationRoutine() {

        // The speed is WAIT_SEQUENCE_LENGTH / (WAIT_SEQUENCE_LENGTH + waitTime), which stretches
        // the 0.83 s segment over the whole wait. For example, waitTime 0.83 gives speed 0.5 for
        // 1.66 s, after which normal speed returns.
        animator.speed = 1f / ((WAIT_SEQUENCE_LENGTH + waitTime) / WAIT_SEQUENCE_LENGTH);

        yield return new WaitForSecondsRealtime(WAIT_SEQUENCE_LENGTH + waitTime);

        animator.speed = 1;
    }

    public static void showMessage(string msg, Action callback = null, float waitTime = 0f) {

        lastShowingTime = Time.realtimeSinceStartup;

        if (instances[currentInstance] == null) {
            instances[currentInstance] = Instantiate(Resources.Load<GameObject>("prefabs/ui/ToastMessage")).GetComponent<ToastMessageManager>();
        }

        instances[currentInstance].Hide();
        instances[currentInstance].show(msg, callback, waitTime);

        currentInstance++;
        if (currentInstance >= instances.Length) {
            currentInstance = 0;
        }
    }

    public static bool isShowingMessage() {
        // Returns true for 2 seconds of real time after the last showMessage call, whether or not
        // the toast is still visible.
        if(Time.realtimeSinceStartup - lastShowingTime < 2) {
            return true;
        }
        return false;
    }
}

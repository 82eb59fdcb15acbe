/*
 * Drives the fade overlay through animator triggers and runs callbacks when an animation ends.
 * animationEnded is the turning point: after a fade-in it runs the action given to startFadeIn,
 * and after a fade-out it runs the end callback and deactivates the overlay. While faded in,
 * opening or exiting a panel starts the fade-out.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SceneTransitionAnimationController : MonoBehaviour {

    [SerializeField]
    private Animator animator;
    [SerializeField]
    private Text progress;

    private Action action;
    private Action animationEndedAction;

    private bool fadingIn;

    public void animationEnded() {
        if(fadingIn) {
            // There is no null check here, so startFadeIn must receive a non-null action.
            action();
        } else {
            if(animationEndedAction != null) {
                animationEndedAction();
            }

            hide();
        }
    }

    public void startFadeIn(Action action, Action animationEndedAction) {
        this.action = action;
        this.animationEndedAction = animationEndedAction;

        fadingIn = true;

        gameObject.SetActive(true);

        animator.SetTrigger("in");

        PanelNavigator.onPanelOpened += startFadeOut;
        PanelNavigator.onPanelExited += startFadeOut;
    }

    public void setFadedIn() {

        gameObject.SetActive(true);

        animator.SetTrigger("faded");
    }

    public void startFadeOut() {

        fadingIn = false;

        PanelNavigator.onPanelOpened -= startFadeOut;
        PanelNavigator.onPanelExited -= startFadeOut;

        animator.SetTrigger("out");
    }

    public void hide() {
        gameObject.SetActive(false);
    }

    public void setProgress(float progress) {
        this.progress.text = string.Empty + progress;
    }
}

/*
 * Makes the invitations button pulse and show the notification sprite while invitations are
 * pending. Enabling it subscribes to new-invitation events, starts the manager's polling, and runs
 * a one-second self-rescheduling check that keeps the pulse in line with the invitation count.
 */
using UnityEngine;
using UnityEngine.UI;

public class mInvitationButtonController : MonoBehaviour {

    [SerializeField]private Animator animator;
    [SerializeField]private Sprite notificationSprite;
    [SerializeField]private Sprite normalSprite;
    [SerializeField]private Image image;

    private bool pulsing;
    private bool checkScheduled;

    private void OnEnable() {
        // Must be matched by the unsubscribe in OnDisable.
        mInvitationsManager.onNewInvitation += newInv;
        Singleton<mInvitationsManager>.Instance.startChecking();
        checkState();
    }


    private void newInv() {
        Singleton<mSfxManager>.Instance.playClip(mSfxClip.INVITATION, 1f);
        setPulsing(true);
    }

    private void setPulsing(bool on){
        image.sprite = on ? notificationSprite : normalSprite;
        pulsing = on;
        animator.SetBool("Pulsing", on);
    }

    private void checkState(){
        // Changes state only when pulsing and the count disagree, so the sprite and animator are
        // not set again every second.
        if (!pulsing && Singleton<mInvitationsManager>.Instance.getCurrentInvitations().Count > 0)
        {
            setPulsing(true);
        }
        else if (pulsing && Singleton<mInvitationsManager>.Instance.getCurrentInvitations().Count == 0)
        {
            setPulsing(false);
        }

        // Re-arms itself every second while the button is enabled; only one check is pending at a time.
        if (!checkScheduled)
        {
            checkScheduled = true;
            Invoker.InvokeDelayed(checkLoop, 1f);
        }
    }

    private void checkLoop(){
        checkScheduled = false;
        // Unity's overloaded null check covers a destroyed button; a disabled one stops the loop
        // until OnEnable calls checkState again.
        if (this == null || !isActiveAndEnabled) return;
        checkState();
    }

    private void OnDisable() {
        // Skipped when the singleton no longer exists, in which case the handler stays subscribed.
        if (Singleton<mInvitationsManager>.Instance != null){
            Singleton<mInvitationsManager>.Instance.stopChecking();
            mInvitationsManager.onNewInvitation -= newInv;
        }
    }
}

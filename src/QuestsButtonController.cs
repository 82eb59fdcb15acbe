/*
 * Keeps the quests button's sprite and its Animator "Pulsing" flag in step with QuestsManager. It
 * subscribes to four quest events in Awake, refreshes once in Start, and unsubscribes from all
 * four in OnDestroy. The notification look appears only when a notification is due and the button
 * has no locked ButtonLocker.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestsButtonController : MonoBehaviour {
    [SerializeField] private Sprite notificationSprite;
    [SerializeField] private Sprite normalSprite;
    [SerializeField] private Image image;

    private void Awake() {
        GlobalCallbacksManager.Instance.onNewQuest += onQuestCallback;
        GlobalCallbacksManager.Instance.onQuestRewardCollected += onQuestCallback;
        GlobalCallbacksManager.Instance.onQuestCompleted += onQuestCallback;

        GlobalCallbacksManager.Instance.onQuestViewed += onQuestCallback;
    }

    private void Start() {
        onQuestCallback();
    }

    void onQuestCallback(string questName = "") {
        if (QuestsManager.Instance.shouldShowNotification()) {
            // A missing ButtonLocker counts as unlocked; a locked one shows the normal sprite even
            // when a notification is pending.
            if (GetComponent<ButtonLocker>() == null || !GetComponent<ButtonLocker>().isLocked()) {
                image.sprite = notificationSprite;
                GetComponent<Animator>().SetBool("Pulsing", true);
            } else {
                image.sprite = normalSprite;
                GetComponent<Animator>().SetBool("Pulsing", false);
            }
        } else {
            image.sprite = normalSprite;
            GetComponent<Animator>().SetBool("Pulsing", false);
        }
    }

    /// <summary>
    /// Runs the same refresh without an argument, so both handler shapes can share it.
    /// </summary>
    void onQuestCallback() {
        onQuestCallback("");
    }

    void OnDestroy() {
        GlobalCallbacksManager.Instance.onNewQuest -= onQuestCallback;
        GlobalCallbacksManager.Instance.onQuestCompleted -= onQuestCallback;
        GlobalCallbacksManager.Instance.onQuestRewardCollected -= onQuestCallback;
        GlobalCallbacksManager.Instance.onQuestViewed -= onQuestCallback;
    }
}

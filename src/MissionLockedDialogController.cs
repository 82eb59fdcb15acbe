/*
 * Mission-locked dialog: show displays how many stars are still needed, hide closes it, and
 * unlockAll asks SceneNavigator to start the unlock-missions purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MissionLockedDialogController : MonoBehaviour {
    [SerializeField] private Text starsLeft;

    public void show(int starsLeft) {
        gameObject.SetActive(true);
        this.starsLeft.text = starsLeft + "";
    }

    public void hide() {
        gameObject.SetActive(false);
    }

    public void unlockAll() {
        SceneNavigator.Instance.purchaseUnlockMissions();
    }
}

/*
 * Loads the coins-earned dialog prefab from Resources, attaches it under the scene object named
 * "Canvas", and fills in the amount and an optional message; OK destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class mCoinsEarnedDialogController : MonoBehaviour {

    [SerializeField] private Text amount;
    [SerializeField] private Text messageText;
    [SerializeField] private GameObject reward;

    public static void show(int coins, string message = null) {
        mCoinsEarnedDialogController loaded = Instantiate(Resources.Load<GameObject>("prefabs/ui/mCoinsEarnedDialog")).GetComponent<mCoinsEarnedDialogController>();
        // Passing false keeps the prefab's local layout values instead of its world position.
        loaded.gameObject.transform.SetParent(GameObject.Find("Canvas").transform,false);
        loaded.amount.text = string.Empty + coins;

        if (message != null) {
            loaded.messageText.text = message;
        }

        // Zero or negative amounts hide the reward graphic and play no sound.
        if (coins < 1) {
            loaded.reward.SetActive(false);
        }
        else
        {
            Singleton<mSfxManager>.Instance.playClip(mSfxClip.COINS_DROP, 0.7f);
        }

        loaded.gameObject.SetActive(true);
    }


    public void OK() {
        Destroy(this.gameObject);
    }

}

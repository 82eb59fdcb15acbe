/*
 * Shows a not-enough-funds dialog for either coins or DNA and sends the player to the matching
 * shop page. showDialog stores which currency applies, and getMore reads it back, so showDialog
 * must run before getMore.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsMissingDialog : MonoBehaviour
{
    private bool coinsOrDna;
    [SerializeField] private Text header = null;
    [SerializeField] private Text text = null;
    [SerializeField] private Text buttonText = null;

    /// <summary>
    /// true selects the coins wording and false the DNA wording. The choice is kept for getMore.
    /// </summary>
    public void showDialog(bool coinsOrDna)
    {
        gameObject.SetActive(true);
        this.coinsOrDna = coinsOrDna;
        if (coinsOrDna)
        {
            header.text = "not enough coins!";
            text.text = "You are out of coins. Visit the shop to get some more!";
            buttonText.text = "get coins";
        }
        else
        {
            header.text = "not enough dna!";
            text.text = "You are out of dna. Visit the shop to get some more!";
            buttonText.text = "get dna";
        }
        // Reports the failed purchase attempt to the currency manager and plays the error sound
        // every time the dialog opens.
        Singleton<CurrencyManager>.Instance.triedToPurchase(true);
        Singleton<mSfxManager>.Instance.playClip(mSfxClip.ERROR, 0.05f);
    }

    public void getMore()
    {
        if (coinsOrDna)
        {
            SceneNavigator.Instance.GoToShopCoins();
        }
        else
        {
            SceneNavigator.Instance.GoToShopDna();
        }
        // The dialog is closed after the navigation call.
        hide();
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }
}

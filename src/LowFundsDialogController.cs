/*
 * Shows the not-enough-currency dialog for either coins or DNA, and remembers which one so the
 * shop button opens the matching shop.
 */
using UnityEngine;

public class LowFundsDialogController : MonoBehaviour {

    [SerializeField]private GameObject dnaHeader;
    [SerializeField]private GameObject coinsHeader;

    [SerializeField]private GameObject dnaText;
    [SerializeField]private GameObject coinsText;

    private bool coinsOrDna;

    public void show(bool coinsOrDna){
        this.gameObject.SetActive(true);

        this.coinsOrDna = coinsOrDna;
        
        // Notifies CurrencyManager of the failed purchase every time the dialog opens.
        Singleton<CurrencyManager>.Instance.triedToPurchase(coinsOrDna);

        coinsText.SetActive(coinsOrDna);
        coinsHeader.SetActive(coinsOrDna);

        dnaHeader.SetActive(!coinsOrDna);
        dnaText.SetActive(!coinsOrDna);

    }

    /// <summary>
    /// Uses the flag from the latest show call, so show must run first.
    /// </summary>
    public void visitShop(){
        if (coinsOrDna)
        {
			SceneNavigator.Instance.GoToShopCoins ();
        }
        else{
			SceneNavigator.Instance.GoToShopDna ();
        }
    }

    public void hide(){
        this.gameObject.SetActive(false);
    }
}

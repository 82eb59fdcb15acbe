/*
 * Controls the shared top bar of the menu scenes, reachable through the static Instance set in
 * Awake. The back button's sprite toggles between back and exit, and its press runs whatever
 * action was last given to initialise. Other buttons forward to the current SceneNavigator.
 * showCurrencyDrop clones a hidden animator that flies coins or DNA from a start rect to the
 * matching icon.
 */
using System;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class TopBarController : MonoBehaviour

{

    [SerializeField] private Image backButton;

    [SerializeField] private Sprite backImage;
    [SerializeField] private Sprite exitImage;

    [SerializeField] private GameObject facebookButton;
    [SerializeField] private GameObject socialButton;
    [SerializeField] private GameObject questButton;

    [SerializeField] private RectTransform coinIcon;
    [SerializeField] private RectTransform dnaIcon;
    [SerializeField] private CurrencyDropAnimator currencyDrop;

    public static TopBarController Instance;

    /// <summary>
    /// Must be set through initialise before backPressed runs, because the call invokes it
    /// directly.
    /// </summary>
    private Action backButtonAction;
    /// <summary>
    /// Only the sprite changes here, and the press always runs the same stored action.
    /// </summary>
    private float HEADER_FONT_SIZE = 63f;

    public TutorialElement BackButtonTutorialElement{
        get{

            return backButton.GetComponent<TutorialElement>();
        } 
    }

    void Awake()

    {
        Instance = this;
    }

    public void initialise(Action backButtonAction)
    {
        this.backButtonAction = backButtonAction;
    }

    public void showBackButton()

    {
        backButton.sprite = backImage;
    }


    public void showExitButton()

    {
        backButton.sprite = exitImage;
    }


    public void backPressed()

    {
        backButtonAction();
    }


    public void settingsPressed()

    {
        SceneNavigator.Instance.openSettings();

    }


    public void showFacebookButton()

    {
        facebookButton.SetActive(true);

    }

    /// <summary>
    /// A true coinsOrDna selects the coin icon as the destination and false selects the DNA icon.
    /// Each call makes a new clone under the template's parent.
    /// </summary>
    public void showCurrencyDrop(bool coinsOrDna, int amount, RectTransform start){
        var go = Instantiate(currencyDrop.gameObject, currencyDrop.transform.parent);
        go.GetComponent<CurrencyDropAnimator>().initialise(coinsOrDna, amount, coinsOrDna ? coinIcon : dnaIcon, start);
    }

    public void showSocialButton()
    {
        socialButton.SetActive(true);
    }

    public void facebookButtonPressed()
    {
        // A logged-in player is sent to the Facebook page. Otherwise the Facebook account linking
        // starts and its result is ignored.
        if (FacebookManager.Instance.isLoggedIn()){
            Application.OpenURL("fb://page/100000000000000");
        }
        else{
            AccountManager.Instance.linkFacebookAccount((res)=>{

            });
        }


    }

    public void questsPressed()
    {
        SceneNavigator.Instance.showQuests();
    }

    public void socialPressed()
    {
        SceneNavigator.Instance.openSocial();
    }

    public void coinsPressed()
    {
        SceneNavigator.Instance.GoToShopCoins();
    }

}

/*
 * Lists all configured base skins as cards cloned from a template, opens a detail panel for the
 * clicked skin and handles buying or selecting it. Awake builds the cards once. A card click
 * stores the skin and shows its detail, and skinBuy and skinSelected then act on that stored skin.
 * hide closes the detail first and closes the whole panel only on a later call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinSelectionController : MonoBehaviour
{
    /*---------------------- OWN VARIABLES ------------------------*/

    [SerializeField]
    private SkinCardController cardTemplate;
    [SerializeField]
    private SkinDetailController detail;

    [SerializeField]
    private Animator bottomPanelAnimator;

    /// <summary>
    /// Set by skinClicked, and skinSelected and skinBuy dereference it, so they must run only after
    /// a card has been clicked.
    /// </summary>
    private BaseSkin selectedSkin;
    private List<SkinCardController> cards = new List<SkinCardController>();

    /*---------------------- OWN CODE -----------------------------*/

    void Awake()
    {
        spawnSkinCards();
        // The template is hidden after cloning, so the clones stay active and only the template
        // disappears.
        cardTemplate.gameObject.SetActive(false);
    }

    public void show()
    {
        gameObject.SetActive(true);
        detail.hide();

        // Sets the x of the cards' shared parent to 2000 and keeps its y.
        cardTemplate.transform.parent.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(2000, cardTemplate.transform.parent.gameObject.GetComponent<RectTransform>().anchoredPosition.y);
        
        bottomPanelAnimator.SetBool("in", false);
    }

    /// <summary>
    /// Returns false when it only closed an open detail panel, and true when it closed the whole
    /// selection and set the animator's in flag.
    /// </summary>
    public bool hide()
    {
        if (detail.gameObject.activeSelf)
        {
            detail.hide();
            return false;
        }
        else
        {
            bottomPanelAnimator.SetBool("in", true);
            gameObject.SetActive(false);
            return true;
        }
    }

    private void skinClicked(BaseSkin skin)
    {
        selectedSkin = skin;
        detail.hide();
        detail.show(skin);
    }

    public void skinSelected()
    {
        UserProgressManager.Instance.getBaseProgress().setCurrentBaseSkin(selectedSkin.getId());

        BaseDetailNavigator.instance.hideSkins();
        if (gameObject.activeInHierarchy)
        {
            BaseDetailNavigator.instance.hideSkins();
        }
    }

    public void skinBuy()
    {
        // Only a cost greater than the coin balance is refused, so a cost of 200 with exactly 200
        // coins still buys.
        if (selectedSkin.getCoinCost() > CurrencyManager.Instance.GetCurrentCoins())
        {
            mSfxManager.Instance.playClip(mSfxClip.ERROR, 0.25f);
            ToastMessageManager.showMessage("not enough coins!", null, 0);
            return;
        }
        else
        {
            CurrencyManager.Instance.SpendCoins(selectedSkin.getCoinCost());
            mSfxManager.Instance.playClip(mSfxClip.COINS_DROP, 0.5f);

            UserProgressManager.Instance.getBaseProgress().setSkinUnlocked(selectedSkin.getId());

            // After unlocking, the detail and every card refresh so they move from the buy state
            // to the owned state.
            detail.checkState();
            foreach (SkinCardController s in cards)
            {
                s.checkState();
            }
        }
    }

    /*------------------------------ MY CODE ----------------------------*/

    private void spawnSkinCards()
    {
        foreach (BaseSkin skin in BaseSettings.getSettings().getSkins())
        {
            SkinCardController obj = Instantiate(cardTemplate.gameObject, cardTemplate.transform.parent).GetComponent<SkinCardController>();
            obj.initialise(skin, () => skinClicked(skin));

            cards.Add(obj);
        }
    }

    /*-------------------------------------------------------------*/
}

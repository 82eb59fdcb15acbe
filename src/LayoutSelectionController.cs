using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// controller of the bottom slide up panel displaying the different base layouts in base edit mode
/// </summary>
public class LayoutSelectionController : MonoBehaviour
{
    [SerializeField]
    private LayoutCardController cardTemplate;
    [SerializeField]
    private LayoutSelectionDetailController detail;

    [SerializeField]
    private Animator bottomPanelAnimator;

    private BaseLayout selectedLayout;

    private List<LayoutCardController> cards = new List<LayoutCardController>();

    /// <summary>
    /// Cards are built before the template is hidden; clones of an inactive template would start
    /// inactive, though initialise activates them anyway.
    /// </summary>
    private void Awake()
    {
        spawnLayoutCards();
        cardTemplate.gameObject.SetActive(false);
    }

    /// <summary>
    /// instantiates the cards from the baseSettings
    /// </summary>
    private void spawnLayoutCards()
    {
        foreach (BaseLayout layout in BaseSettings.getSettings().getLayouts())
        {
            LayoutCardController card = Instantiate(cardTemplate.gameObject, cardTemplate.transform.parent).GetComponent<LayoutCardController>();
            card.initialise(layout, delegate ()
            {
                layoutClicked(layout);
            });
            cards.Add(card);
        }
    }

    /// <summary>
    /// enables this object and the children and initialises the card elements for the layout
    /// </summary>
    public void show()
    {
        gameObject.SetActive(true);

        detail.hide();

        // Slides the strip to x 2000 while keeping its y, before the panel animates in.
        cardTemplate.transform.parent.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(2000, cardTemplate.transform.parent.gameObject.GetComponent<RectTransform>().anchoredPosition.y);
        bottomPanelAnimator.SetBool("in", false);
    }

    /// <summary>
    /// hides the panel
    /// </summary>
    public bool hide()
    {
        if (detail.gameObject.activeSelf)
        {
            detail.hide();
            return false;
        }

        bottomPanelAnimator.SetBool("in", true);
        gameObject.SetActive(false);

        return true;
    }

    /// <summary>
    /// on ui card click event, initialises the detail panel for a given layout
    /// </summary>
    /// <param name="layout"></param>
    private void layoutClicked(BaseLayout layout)
    {
        selectedLayout = layout;

        detail.hide();
        detail.show(layout);
    }

    /// <summary>
    /// sets the current layout for the base
    /// </summary>
    public void layoutSelected()
    {
        // selectedLayout must already be set by a card click; otherwise this throws.
        Singleton<UserProgressManager>.Instance.getBaseProgress().setCurrentBaseLayout(selectedLayout.getId());

        BaseDetailNavigator.instance.hideLayouts();

        if (gameObject.activeInHierarchy)
        {
            BaseDetailNavigator.instance.hideLayouts();
        }
    }

    /// <summary>
    /// on buy button click event; unlocks the layout
    /// </summary>
    public void layoutBuy()
    {
        // no enough dna
        if (selectedLayout.getDnaCost() > Singleton<CurrencyManager>.Instance.GetCurrentDNA())
        {
            Singleton<mSfxManager>.Instance.playClip(mSfxClip.ERROR, 0.25f);
            ToastMessageManager.showMessage("not enough dna!", null, 0);

            return;
        }

        Singleton<CurrencyManager>.Instance.SpendDNA(selectedLayout.getDnaCost());
        Singleton<mSfxManager>.Instance.playClip(mSfxClip.COINS_DROP, 0.5f);

        // After unlocking, the detail and all cards are refreshed so the buy buttons give way to
        // select.
        Singleton<UserProgressManager>.Instance.getBaseProgress().setLayoutUnlocked(selectedLayout.getId());
        detail.checkState();

        foreach (LayoutCardController card in cards)
        {
            card.checkState();
        }
    }
}

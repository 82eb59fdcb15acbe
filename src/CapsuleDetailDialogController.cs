/*
 * Drives the capsule detail dialog in three modes: plain info, shop purchase and timed unlock.
 * Each show method stores the capsule (and, for purchase and unlock, a coin price) in fields,
 * fills the reward rows through showStats and reveals only its own buttons. The click handlers
 * later read those stored fields, so a show call must come first. unlockClicked and
 * unlockFasterFinal also need the callback that only showUnlock sets. Every exit runs hide, which
 * turns all button groups off again so the next show starts clean.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CapsuleDetailDialogController : MonoBehaviour
{
    [SerializeField] private Text coinsAmount;
    [SerializeField] private GameObject coinGameObject;
    [SerializeField] private Text dnaAmount;
    [SerializeField] private GameObject dnaGameObject;
    [SerializeField] private Text commonAmount;
    [SerializeField] private GameObject commonGameObject;
    [SerializeField] private Text rareAmount;
    [SerializeField] private GameObject rareGameObject;
    [SerializeField] private Text epicAmount;
    [SerializeField] private GameObject epicGameObject;
    private CapsuleType capsule;
    private int price;
    [SerializeField] private Button purchaseButton = null;
    [SerializeField] private Text purchasePrice = null;
    [SerializeField] private Button unlockButton = null;
    [SerializeField] private GameObject unlockButtons = null;
    [SerializeField] private GameObject unlockButtonVideo = null;
    [SerializeField] private Text unlockPrice = null;
    [SerializeField] private Text unlockVideoPrice = null;
    [SerializeField] private Button unlockNowButton = null;
    [SerializeField] private Text unlockNowPrice = null;
    [SerializeField] private Image capsuleIcon = null;
    [SerializeField] private Text header = null;
    [SerializeField] private Button closeButton = null;

    private Action<bool> unlockConfirmed;

    /// <summary>
    /// Set in Awake, so the latest awakened dialog is the one other code reaches.
    /// </summary>
    public static CapsuleDetailDialogController Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Info mode only turns on the close button; price is left from any earlier call.
    /// </summary>
    public void showCapsuleInfo(CapsuleType capsule)
    {
        gameObject.SetActive(true);
        this.capsule = capsule;
        this.showStats();
        closeButton.gameObject.SetActive(true);
    }

    public void showPurchase(CapsuleType capsule, int price)
    {
        gameObject.SetActive(true);
        this.capsule = capsule;
        this.price = price;
        this.showStats();

        // The price turns red when it exceeds the current coins. The button stays enabled, and
        // purchaseClicked checks the funds again.
        purchasePrice.text = string.Empty + price;
        if (price > Singleton<CurrencyManager>.Instance.GetCurrentCoins())
        {
            purchasePrice.color = Color.red;
        }
        else
        {
            purchasePrice.color = Color.white;
        }
        purchaseButton.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// A coinPrice of 0 selects the free wait-or-video path, and any other value selects the
    /// pay-now path.
    /// </summary>
    public void showUnlock(CapsuleType capsule, Action<bool> unlockConfirmed, int coinPrice = 0)
    {
        // The old callback is dropped before the new one is stored, so a later click uses only
        // this call's callback.
        this.unlockConfirmed = null;
        this.unlockConfirmed = unlockConfirmed;
        gameObject.SetActive(true);
        this.capsule = capsule;
        // Stored so unlockClicked can compare it against the coin balance. On the free path it is
        // 0, which always passes the check and skips the spend.
        price = coinPrice;
        this.showStats();

        if (coinPrice == 0)
        {
            //show free video cards
            unlockButtons.SetActive(true);
            unlockPrice.text = capsule.OpeningHours + "H";
            // Integer division: 8 opening hours shows "8H" and "4H", while 5 hours shows "5H" and
            // "2H".
            int each = capsule.OpeningHours / 2;
            unlockVideoPrice.text = each + "H";
            // The video button appears only when the monetization controller reports a rewarded
            // video for capsules.
            unlockButtonVideo.SetActive(Singleton<MonetizationController>.Instance.hasRewardedVideoCapsule());
            Singleton<GlobalCallbacksManager>.Instance.baseCapsuleDetailShown(false, unlockButton.gameObject);
        }
        else
        {
            unlockNowButton.gameObject.SetActive(true);
            unlockNowPrice.text = coinPrice + string.Empty;
            Singleton<GlobalCallbacksManager>.Instance.baseCapsuleDetailShown(true, unlockNowButton.gameObject);
        }
    }

    public void unlockClicked()
    {
        // Not enough coins opens the shop's low-funds dialog if a ShopNavigator exists, and
        // otherwise the base-detail one; nothing is spent.
        if (price > Singleton<CurrencyManager>.Instance.GetCurrentCoins())
        {
            if (ShopNavigator.instance != null)
            {
                ShopNavigator.instance.showNotEnoughtCoinsDialog(true);
            }
            else
            {
                BaseDetailNavigator.instance.showLowFundsDialog(true);
            }
            Singleton<GlobalCallbacksManager>.Instance.capsuleUnlockUnsuccesful(capsule.CapsuleNameShort);

        }
        else
        {
            // Coins are spent only for a paid unlock. The callback then gets false, while the
            // video path passes true.
            if (price > 0)
            {
                Singleton<CurrencyManager>.Instance.SpendCoins(price);
                Singleton<mSfxManager>.Instance.playClip(mSfxClip.COINS_DROP, 0.4f);
            }
            unlockConfirmed(false);
            Singleton<GlobalCallbacksManager>.Instance.baseCapsuleUnlock(price);
        }
        hide();
    }

    public void unlockFasterClicked()
    {
        // unlockFasterFinal runs only if the monetization controller invokes it once the video
        // ends.
        Singleton<MonetizationController>.Instance.showRewardedVideo(unlockFasterFinal);
    }

    private void unlockFasterFinal()
    {
        unlockConfirmed(true);
        hide();
        Singleton<GlobalCallbacksManager>.Instance.baseCapsuleUnlock(0);
    }
    
    public void purchaseClicked()
    {
        if (price > Singleton<CurrencyManager>.Instance.GetCurrentCoins())
        {
            ShopNavigator.instance.showNotEnoughtCoinsDialog(true);
            hide();
            Singleton<GlobalCallbacksManager>.Instance.capsulePurchaseUnsuccesful(capsule.CapsuleNameShort);
        }
        else
        {
            // Hiding happens before the coins are spent and the container opens, so
            // baseCapsuleDetailHidden fires first.
            hide();
            Singleton<CurrencyManager>.Instance.SpendCoins(price);
            Singleton<mSfxManager>.Instance.playClip(mSfxClip.COINS_DROP, 0.4f);
            Singleton<ContainersManager>.Instance.openContainer(capsule);
            Singleton<GlobalCallbacksManager>.Instance.capsulePurchased(capsule.CapsuleNameShort);
        }
    }

    /// <summary>
    /// Disables every button group used by the three modes, so whichever show runs next enables
    /// only its own buttons.
    /// </summary>
    public void hide()
    {
        unlockNowButton.gameObject.SetActive(false);
        unlockButtons.SetActive(false);
        purchaseButton.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(false);
        Singleton<GlobalCallbacksManager>.Instance.baseCapsuleDetailHidden();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each reward row is shown only when its maximum is above zero, and its text is "min-max". For
    /// example, commons {2, 5} shows "2-5". getMinMaxCardCount returns min at index 0 and max at
    /// index 1.
    /// </summary>
    private void showStats()
    {
        coinGameObject.SetActive(capsule.MaxCoins > 0);
        dnaGameObject.SetActive(capsule.MaxDna > 0);

        dnaAmount.text = capsule.MinDna + "-" + capsule.MaxDna;
        coinsAmount.text = capsule.MinCoins + "-" + capsule.MaxCoins;

        int[] commons = capsule.getMinMaxCardCount(UnityRarity.COMMON);
        commonGameObject.SetActive(commons[1] > 0);
        commonAmount.text = commons[0] + "-" + commons[1];

        int[] rares = capsule.getMinMaxCardCount(UnityRarity.RARE);
        rareGameObject.SetActive(rares[1] > 0);
        rareAmount.text = rares[0] + "-" + rares[1];

        int[] epics = capsule.getMinMaxCardCount(UnityRarity.EPIC);
        epicGameObject.SetActive(epics[1] > 0);
        epicAmount.text = epics[0] + "-" + epics[1];

        header.text = capsule.CapsuleName;
        capsuleIcon.sprite = capsule.Icon;
    }
}

/*
 * Shows the sandbox dialog in either a locked or an unlocked state. While locked, opening it
 * checks the player's total stars against a fixed threshold. Reaching the threshold persists the
 * unlock, so the same show call then renders the unlocked view with the stored kill and clone
 * counters. Below the threshold it shows the star progress and the in-app purchase price.
 * unlockSandbox is the static path used after a purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class mSandboxDetailController : MonoBehaviour
{
    private const int STARS_TO_UNLOCK = 58;

    [SerializeField] private int sandBoxCost;

    [SerializeField] private GameObject lockedObject;
    [SerializeField] private GameObject unlockedObject;

    [SerializeField] private Text starsToUnlockText;
    [SerializeField] private Transform starsToUnlockProgress;
    [SerializeField] private Text priceText;

    [SerializeField] private Text enemiesKilledText;
    [SerializeField] private Text clonesCreatedText;

    public void show()
    {
        gameObject.SetActive(true);
        // checkUnlockProgress may store the unlock, so isSandboxUnlocked is read again afterwards,
        // and a player crossing the threshold sees the unlocked view straight away.
        if (!isSandboxUnlocked()){
            checkUnlockProgress();
        }
        setLocked(!isSandboxUnlocked());
        
    }

    void checkUnlockProgress(){
        var starsCount = LevelsProgressManager.getAllStarsAchieved();
        if (starsCount >= STARS_TO_UNLOCK){
            new PersistedValue(PersistedKey.SANDBOX_UNLOCKED,0).setBool(true);
        }
        else{
            starsToUnlockText.text = starsCount+"/"+STARS_TO_UNLOCK;
        }
        // The bar's x scale is the fraction of stars held. For example, 29 stars gives 29/58,
        // which is 0.5. The scale is set even when the sandbox has just unlocked.
        starsToUnlockProgress.localScale = new Vector3((float)starsCount/STARS_TO_UNLOCK, 1,1);
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    private void setLocked(bool locked)
    {
        lockedObject.SetActive(locked);
        unlockedObject.SetActive(!locked);
        if (!locked){
            setProgressText();
        }else{
            priceText.text = IAPManager.Instance.getItemPrice("sandbox");
        }
    }

    void setProgressText(){
        enemiesKilledText.text = ""+ new PersistedValue(PersistedKey.SANDBOX_KILLS,0).getValue();
        clonesCreatedText.text = ""+ new PersistedValue(PersistedKey.SANDBOX_CLONES, 0).getValue();
    }

    public void unlockForMoney(){
        IAPManager.Instance.startPurchase("sandbox");
    }

    public static bool isSandboxUnlocked(){
        return new PersistedValue(PersistedKey.SANDBOX_UNLOCKED, 0).getBool();
    }

    public static void unlockSandbox(){
        // Returns early when already unlocked, so the toast and the dialog appear only once.
        if (isSandboxUnlocked()) return;

        new PersistedValue(PersistedKey.SANDBOX_UNLOCKED, 0).setBool(true);
        ToastMessageManager.showMessage("sandbox unlocked");
        // The dialog opens only when the mission-select scene has registered its instance.
        if (MissionsSelectNavigator.instance != null){
            MissionsSelectNavigator.instance.showSandbox();
        }
    }
}

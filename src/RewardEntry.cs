/*
 * Plays the reveal of one capsule reward: a coin, DNA or unit/equipment total climbs from the
 * player's current value to current plus the drop amount, then the callback runs. SetNShow picks
 * the counting rate from the amount, chooses the branch, and each branch sets the range and the
 * target Text before starting ShowProgress. Units that are still level 0 are upgraded to level 1
 * here, and their progress is shown against that level's card requirement.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class RewardEntry : MonoBehaviour {

	const float DEFAULT_PROGRESS_SPEED = 3f;

    [SerializeField]private Color[] rarityColors;
    public Color GetRarityColor(UnityRarity rarity){
		// Indexes rarityColors by the enum's integer value, so the array must have an entry for
		// each rarity in enum order.
		return rarityColors [(int)rarity];
	}

	public readonly string[] RARITY_KEYS = new string[] { "Common", "Rare", "Epic" };

    [SerializeField]private Animator animator;

    [SerializeField]private GameObject rewardBackground;
    [SerializeField] private Text nameText;

	[SerializeField] private Text progressTitle;

    // UNIT
    [SerializeField] private GameObject unitEquipProgress;
    [SerializeField] private Text unitEquipProgressText;
    [SerializeField] private Image unitEquipProgressBar;
    [SerializeField] private Animator unitEquipAnimator;
    [SerializeField] private Color unitEquipUpgradeAvailableColor;

    // COIN
    [SerializeField]private GameObject coinProgress;
    [SerializeField] private Text coinProgressText;

    // DNA
    [SerializeField] private GameObject dnaProgress;
    [SerializeField] private Text dnaProgressText;

    [SerializeField] private Animator progressAnimator;

    private Text progressText;
	private Image progressBar;
	private Text upgradeAvailable;
	private Animator upgradeAvailableAnimator;

	/// <summary>
	/// Set by SetNShow and read by the Show branches.
	/// </summary>
	private CapsuleFinalDrop lootData;

    private Color rarityColor;
    private float fromVal;
    private float toVal;
    /// <summary>
    /// -1 marks a plain currency count with no bar; a positive value is the card requirement that
    /// the bar fills towards.
    /// </summary>
    private int maxVal;
    private UnityRarity rewardRarity;

    private Action OnRewardShown;


    void Start(){

        rewardBackground.SetActive(false);

    }

    public void SetNShow(Action callback, CapsuleFinalDrop loot){
        this.ResetRewards();

        this.OnRewardShown = callback;
        lootData = loot;

        float executionTime;

        // Tier example: 30 cards give executionTime 3 and step 10, so at the default speed fromVal
        // rises 30 per second and the count takes about one second; every tier takes executionTime
        // / 3 seconds.
        if (lootData.amount < 11)
        {
            executionTime = 2f;
        }
        else if (lootData.amount < 50)
        {
            executionTime = 3f;
        }
        else if (lootData.amount < 100)
        {
            executionTime = 3.5f;
        }
        else if (lootData.amount < 250)
        {
            executionTime = 4f;
        }
        else{
            executionTime = 5f;
        }
        step = lootData.amount / executionTime;

        this.progressAnimator.speed = lootData.amount / executionTime;
        // Caps the animation playback speed at 8 no matter how large the drop.
        if (progressAnimator.speed > 8){
            progressAnimator.speed = 8f;
        }

        this.rewardBackground.SetActive(true);


        if (loot.isCoins)
        {
            this.ShowCoins();
        }
		else if (loot.isDna){
			this.ShowDNA ();
		}
        else
        {
            this.ShowUnitEquip();
        }

        // Enabled only after the branch above has started its coroutine and set up the text.
        this.animator.enabled = true;


    }

    private float progressSpeed = DEFAULT_PROGRESS_SPEED;
    private float step = 1.0f;

    public void SpeedUp(){
        // Affects only the count in progress, because ShowProgress resets the speed when it
        // starts.
        this.progressSpeed *= 10.0f;
    }

    public void Hide(){
        this.rewardBackground.SetActive(false);
    }

    private void ResetRewards(){
        this.unitEquipProgress.SetActive(false);
        this.coinProgress.SetActive(false);
		this.dnaProgress.SetActive (false);
    }

    /// <summary>
    /// Must run before SetName, which reads the colour and rarity stored here.
    /// </summary>
    private void SetRarity(UnityRarity rarity) {
        rewardRarity = rarity;
		int rIndex = (int)rarity;
        this.rarityColor = this.rarityColors [rIndex];
    }

    private void SetName(string name){
        // Rich-text tag colours the rarity name with the colour of its rarity index.
        this.nameText.text = "<color=#" + ColorUtility.ToHtmlStringRGB(this.rarityColor)
            + ">" + rewardRarity
            + "</color> " + name;
    }

    private void ShowCoins(){
        // Coins are always presented as a rare resource.
        this.SetRarity(UnityRarity.RARE);
        this.SetName("Resource");

		this.progressTitle.text = "Your coins";
		this.fromVal = Singleton<CurrencyManager>.Instance.GetCurrentCoins();
        this.toVal = this.fromVal + this.lootData.amount;
        this.maxVal = -1;

        this.coinProgress.SetActive(true);
		progressText = coinProgressText;

        StartCoroutine(this.ShowProgress());
    }

	private void ShowDNA(){
		// DNA is always presented as a common resource.
		this.SetRarity(UnityRarity.COMMON);
		this.SetName("Resource");

		this.progressTitle.text = "Your DNA";
		this.fromVal = Singleton<CurrencyManager>.Instance.GetCurrentDNA();
		this.toVal = this.fromVal + this.lootData.amount;
		this.maxVal = -1;

		this.dnaProgress.SetActive(true);
		progressText = dnaProgressText;

        StartCoroutine(this.ShowProgress());
	}

    private void ShowUnitEquip(){
        IUnit unit = UnitsSettings.getIUnit(this.lootData.unitId);

		var iunitId = unit.getIUnitId ();

        this.SetRarity(unit.getUnitRarity());
		// IDs above 200 are labelled Equipment, the rest Unit.
		this.SetName(unit.getIUnitId() > 200 ? "Equipment" : "Unit");

		// The start value is read before any unlock, so an unlock does not change where the count
		// begins.
		this.fromVal = Singleton<UserProgressManager>.Instance.getUnitCards(iunitId);
		// in case of new unit - upgrade it to lvl 1 from lvl 0
		if (Singleton<UserProgressManager> .Instance.getUnitLevel (iunitId) == 0) {
			Singleton<UserProgressManager>.Instance.upgradeUnit (iunitId);
			ToastMessageManager.showMessage ("Unlocked!");

			if (unit.getUnitRarity () == UnityRarity.EPIC)
				Singleton<mSfxManager>.Instance.playClip(mSfxClip.UNIT_UNLOCK2, 0.5f);
		}
        this.toVal = this.fromVal + this.lootData.amount;

        // The level is read after a possible unlock, so a new unit shows level 1 and the level 1
        // requirement.
        int level = Singleton<UserProgressManager>.Instance.getUnitLevel(unit.getIUnitId());
        this.progressTitle.text = "Level " + level;
		// The card requirement is looked up by rarity and then by current level.
		this.maxVal = CloneProgressManager.UNIT_LEVEL_CARDS[(int)unit.getUnitRarity()].getValue()[level];


        this.unitEquipProgress.SetActive(true);
		progressText = unitEquipProgressText;
		progressBar = unitEquipProgressBar;
		// Only below level 9 is the "upgrade available" note wired up; at higher levels
		// upgradeAvailable stays as before.
		if (level < 9) {
			upgradeAvailable = progressTitle;
			upgradeAvailableAnimator = unitEquipAnimator;
		}

        StartCoroutine(this.ShowProgress());
    }

    private IEnumerator ShowProgress() {
        
        progressAnimator.enabled = true;
        this.progressSpeed = DEFAULT_PROGRESS_SPEED;

        // Ends once fromVal passes toVal; each frame adds unscaled time × speed × step, so the
        // count keeps running while the game is paused.
        while (this.fromVal <= this.toVal) {
            
            this.fromVal += Time.unscaledDeltaTime * this.progressSpeed * this.step;

            this.UpdateProgress();

            yield return null;
        }

        this.progressAnimator.enabled = false;
        Debug.Log("Progress showed, should now show next reward");
		// The callback from SetNShow must be set, since it is called without a null check.
		this.OnRewardShown ();

        yield break;
    }

    private void UpdateProgress() {
        if (maxVal > 0) {
			// Shows the whole-number part, e.g. 7.8 of 10 shows "7 / 10" and fills the bar to 0.7.
			progressText.text = (int)this.fromVal + " / " + this.maxVal;
			progressBar.fillAmount = (float)(int)this.fromVal / this.maxVal;
			// Clearing upgradeAvailable makes the note append only once per reveal.
			if (upgradeAvailable != null && (int)this.fromVal >= this.maxVal) {
				upgradeAvailable.text = upgradeAvailable.text + " <color=#" + ColorUtility.ToHtmlStringRGB(this.unitEquipUpgradeAvailableColor) + "> upgrade available!</color>";
				upgradeAvailableAnimator.SetBool("upgradable", true);
				upgradeAvailable = null;
			}
		}
		else
			progressText.text = ((int)this.fromVal).ToString();
    }
}

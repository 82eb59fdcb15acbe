/*
 * Builds one mission card on the level-select screen and handles taps on it. setup fills in the
 * name and position number, then picks a state. The card is locked while the player's total stars
 * are short of the level's requirement, unless everything has been unlocked. A single-star level
 * uses only the middle star slot, and other levels use three slots. It also swaps in the
 * double-card sprite and shows a save marker. clicked repeats the lock check against the current
 * total to choose between the locked dialog, a direct launch and the detail panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelCardController : MonoBehaviour
{

    [SerializeField]
    private Text levelname;

    [SerializeField]
    private Text levelSubtext;

    [SerializeField]
    private GameObject allStars;

    [SerializeField]
    private GameObject activeStar1;

    [SerializeField]
    private GameObject activeStar2;

    [SerializeField]
    private GameObject activeStar3;

    [SerializeField]
    private GameObject inactiveStar1;

    [SerializeField]
    private GameObject inactiveStar2;

    [SerializeField]
    private GameObject inactiveStar3;
    
    [SerializeField]
    private Image cardImage;

    [SerializeField]
    private Image lockImage;

    [SerializeField]
    private Material lockedMaterial;

    [SerializeField] private GameObject saveImage;

    /// <summary>
    /// Kept from setup so that clicked and getLevel can reach the level's settings later.
    /// </summary>
    private Level level;

    /// <summary>
    /// levelIndex is the card's one-based position in the level list, shown as the subtitle.
    /// Returns this so the caller can set up the card and store it in one expression.
    /// </summary>
    public LevelCardController setup(Level settings, int levelIndex)
    {
        levelname.text = settings.level.levelName;

        levelSubtext.text = "" + levelIndex;

        level = settings;

        // stars is this level's own best result. achivedStarsCount is the sum over all levels and
        // drives the lock and clickability checks.
        int stars = LevelsProgressManager.getStarsAchieved(settings.level.buildIndex);
        int achivedStarsCount = LevelsProgressManager.getAllStarsAchieved();
        // Example: a level that needs 10 stars while the player has 7 in total is locked, and its
        // stars are never laid out.
        if (settings.starsRequired > achivedStarsCount && !LevelsProgressManager.unlockedAll()) {
            lockCard();
        } else if (settings.level.singleStarLevel) {
            setOneStarLayout();
            // The single-star layout keeps only the middle slot, so activeStar2 stands for the
            // level's one star.
            if (stars < 1){
                activeStar2.SetActive(false);
            }
        }
        else {
            // Each active star above the earned count is switched off from the top down. For
            // example, 2 stars turns off only activeStar3.
            if (stars < 3)
            {
                activeStar3.SetActive(false);

            }
            if (stars < 2)
            {
                activeStar2.SetActive(false);

            }
            if (stars < 1)
            {
                activeStar1.SetActive(false);

            }
        }

        if (level.level.doubleCard != null)
        {

            cardImage.sprite = level.level.doubleCard;

        }

        // Until any star has been earned, only the prologue's card stays clickable.
        if(achivedStarsCount == 0 && level.level.buildIndex != (int)LevelsProgressManager.MissionIndex.Prolog){
            GetComponent<Button>().interactable = false;
        }

        if (GameSavingManager.Instance.hasSave(settings.level.buildIndex)){
            // save
            saveImage.SetActive(true);
        }
        
        return this;

    }

    void setOneStarLayout()
    {
        inactiveStar1.SetActive(false);
        inactiveStar3.SetActive(false);
        activeStar1.SetActive(false);
        activeStar3.SetActive(false);
    }

    void lockCard()
    {
        cardImage.material = lockedMaterial;
        lockImage.enabled = true;
        allStars.SetActive(false);

    }

    /// <summary>
    /// The total is read again here, not cached from setup, so the dialog's deficit matches the
    /// player's current total.
    /// </summary>
    public void clicked()
    {
        

		int stars = LevelsProgressManager.getAllStarsAchieved();

        if (level.starsRequired > stars && !LevelsProgressManager.unlockedAll()){		
			// Passes the shortfall, for example 10 required minus 7 held gives 3.
			MissionsSelectNavigator.instance.showMissionLocked( level.starsRequired - stars);	
		}else if ( level.level.noDetailCard ){
			MissionsSelectNavigator.instance.GoToMissionFinal(level.level.buildIndex);		
		}else{		
		    MissionsSelectNavigator.instance.GoToMission(level.level.buildIndex);	
		}
        
        

    }

    public Level getLevel()
    {
        return level;
    }

}

/*
 * Fills the mission detail panel for one level from its settings and its stored progress: stars,
 * clone and time records, name, description, goal text and the reward capsule. init locks the
 * scene's back button, and hideDetail (via the Escape key or a UI call) unlocks it again and hides
 * the panel. The two calls therefore need to be paired.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelDetailController : MonoBehaviour
{

    [SerializeField]
    private Image panelImage;

    [SerializeField]
    private Image[] stars;

    [SerializeField]
    private Text clonesUsed;

    [SerializeField]
    private Text timePlayed;

    [SerializeField]
    private Text levelName;

    [SerializeField]
    private Text levelDescription;

	[SerializeField]
	private Text goal;

    [SerializeField]
    private TutorialElement startMissionTutButton;

    [SerializeField]
    private GameObject uncollectedObject;

    [SerializeField]
    private GameObject collectedObject;

    [SerializeField]
    private Image rewardCapsuleImage;

    [SerializeField]
    private Text rewardCapsuleText;
    
    /// <summary>
    /// Set by init. showReward and showRewardCapsuleDetail read it, so they depend on init having
    /// run first.
    /// </summary>
    private LevelSettings level;

    [SerializeField]
    private CapsuleDetailDialogController capsuleDetail;

    public void init(int lvlId)
    {
        SceneNavigator.Instance.setBackButtonLocked(true);
        level = LevelsSettings.getSettings().getLevel(lvlId);
        showReward();
        int achievedStars = LevelsProgressManager.getStarsAchieved(lvlId);

        // Single-star levels hide the parent objects of the outer star images and show only the
        // middle one.
        if (level.singleStarLevel)
        {
            stars[0].gameObject.transform.parent.gameObject.SetActive(false);
            stars[2].gameObject.transform.parent.gameObject.SetActive(false);

            if (achievedStars > 0)
            {	
                stars[1].enabled = true;
            }
            else
            {
                stars[1].enabled = false;

            }


        }
        else
        {
            // The outer parents are re-enabled because the panel object is reused and may have
            // shown a single-star level last time.
            stars[0].gameObject.transform.parent.gameObject.SetActive(true);
            stars[2].gameObject.transform.parent.gameObject.SetActive(true);

        // Enables the first N images in array order. For example, 2 earned stars lights stars[0]
        // and stars[1] and dims stars[2].
        foreach (Image star in stars)
        {
            if (achievedStars > 0)
            {
                star.enabled = true;
                achievedStars--;
            }
            else
            {
                star.enabled = false;

            }
        }
        }




        // A clone record of 0 means the level has no record yet, so both fields show "/".
        if (LevelsProgressManager.getClonesRecord(lvlId) != 0)
        {
            clonesUsed.text = "" + LevelsProgressManager.getClonesRecord(lvlId);
            // Seconds are padded to two digits. For example, a record of 125 seconds shows as
            // "2:05".
            string seconds = ""+(LevelsProgressManager.getTimeRecord(lvlId) % 60);
            if (seconds.Length == 1)
            {
                seconds = "0" + seconds;
            }
            string timeTxt = (LevelsProgressManager.getTimeRecord(lvlId) / 60) + ":" + seconds;
            timePlayed.text = timeTxt;
        }
        else
        {
            clonesUsed.text = "/";
            timePlayed.text = "/";
        }


        // Line breaks in the name are flattened to spaces for the single-line header.
        levelName.text = level.levelName.Replace("\r", " ").Replace("\n", " ");
        levelDescription.text = level.levelCopywriting;
        panelImage.sprite = level.levelCardSprite;

		// A non-empty custom goal in the settings takes priority. Otherwise a default sentence is
		// chosen from the level type, and an unlisted type throws.
		if (level.levelGoal.Length > 0){
			goal.text = level.levelGoal;
		}else{
			switch (level.type)
			{
				case LevelSettings.LevelType.DEATHMATCH:							
					goal.text = "Eliminate all the enemy clones";										
					break;
				case LevelSettings.LevelType.DEFEND_MACHINE:					
					goal.text = "Defend your cloning machine for a given time";					
					break;
				case LevelSettings.LevelType.DESTROY_MACHINE:					
					goal.text = "Destroy the enemy cloning machine";				
					break;
				case LevelSettings.LevelType.BOSS_FIGHT:					
					goal.text = "Defeat the boss";					
					break;
				default:
					throw new System.Exception("neznamej goal :{");
			}
		}
        
        GlobalCallbacksManager.Instance.missionDetailOpened(startMissionTutButton);
        

    }

    private void showReward()
    {
        // The reward counts as collected once the level has at least one star.
        bool collected = LevelsProgressManager.getStarsAchieved(level.buildIndex) > 0;
        uncollectedObject.SetActive(!collected);
        collectedObject.SetActive(collected);
        rewardCapsuleImage.sprite = level.RewardCapsule.Icon;
        rewardCapsuleText.text = level.RewardCapsule.CapsuleNameShort;
        rewardCapsuleText.color = level.RewardCapsule.TextColor;
    }

    public void showRewardCapsuleDetail()
    {
        capsuleDetail.showCapsuleInfo(level.RewardCapsule);
    }
    
    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {

            hideDetail();

        }
    }

    public void hideDetail()
    {
        
        SceneNavigator.Instance.setBackButtonLocked(false);
        
        gameObject.SetActive(false);

    }

}

/*
 * Reads and writes each level's stored progress (stars, fewest clones, time for that clone count)
 * under per-level persisted keys, and aggregates star totals across the configured levels.
 * trackLevelCompleted is the only public writer. It scores a finished run, raises the stored stars
 * only if the new result beats them, updates the records, and then reports the old and new stars
 * to the global callbacks.
 */
using UnityEngine;

public class LevelsProgressManager
{
    /// <summary>
    /// Values are scene build indices and are used both as progress keys and for loading scenes.
    /// </summary>
    public enum MissionIndex
    {
        Skirmish = 37,

        Prolog = 6,

        Assault = 7,

        Bladefury = 8,

        Machine = 9,

        Dalvorix = 36,
    }

    /// <summary>
    /// Writes the stars and then pushes the player's overall star count to the PlayFab statistic,
    /// so every star change also updates the statistic.
    /// </summary>
    private static void setLevelStarsAchieved(int levelId, int stars){
        new PersistedValue(PersistedKey.LEVEL_STARS.setSuffix(levelId), 0).setValue(stars);
        PlayfabManager.Instance.setStatistic("Stars achieved", UserProgressManager.Instance.getStarsAchievedCount(), null);
    }
	/// <summary>
	/// Stars count
	/// </summary>
	/// <returns>The stars achieved.</returns>
	public static int getStarsAchieved(int levelId){

	    return new PersistedValue(PersistedKey.LEVEL_STARS.setSuffix(levelId), 0).getValue();

	}

    /// <summary>
    /// Set level clone count record
    /// </summary>
    private static void setLevelClonesRecord(int levelId, int clones){

        new PersistedValue(PersistedKey.LEVEL_CLONES_RECORD.setSuffix(levelId), 0).setValue(clones);

    }
	

    /// <summary>
    /// Get level completion time
    /// </summary>
    /// <returns>The time record.</returns>
    public static int getTimeRecord(int levelId){

        return new PersistedValue(PersistedKey.LEVEL_TIME_RECORD.setSuffix(levelId), 0).getValue();

    }
    
    private static void setLevelTimeRecord(int levelId, int time){

        new PersistedValue(PersistedKey.LEVEL_TIME_RECORD.setSuffix(levelId), 0).setValue(time);
    }

    /// <summary>
    /// Get level clone count record
    /// </summary>
    /// <returns>The clones record.</returns>
    public static int getClonesRecord(int levelId){

        return new PersistedValue(PersistedKey.LEVEL_CLONES_RECORD.setSuffix(levelId), 0).getValue();
    }

    public static int getSkirmishWins(){

        return new PersistedValue(PersistedKey.SKIRMISH_WINS, 0).getValue();
    }
    
    /// <summary>
    /// Reads and rewrites the counter in two steps, adding one to the stored value.
    /// </summary>
    public static void incrementSkirmishWins()
    {
        var wins = getSkirmishWins();
        new PersistedValue(PersistedKey.SKIRMISH_WINS, 0).setValue(wins+1);
    }


	
    /// <summary>
    /// To write computed score to save
    /// </summary>
	public static void trackLevelCompleted(int lvlId, int clonesUsed, float time){

        LevelSettings level = LevelsSettings.getSettings().getLevel(lvlId);

        int completion = getStarsAchieved(lvlId);

		int stars = 0;

		// Thresholds are checked from the strictest down. For example, with limits of 3, 5 and 8
		// clones, a run using 4 clones earns 2 stars, and a run using 9 earns 0.
		if (level.singleStarLevel){
			stars = 1;
		}else if (clonesUsed <= level.ThreeStarsCloneCount){
			stars = 3;
		}else if (clonesUsed <= level.TwoStarsCloneCount){
			stars = 2;
		}else if (clonesUsed <= level.OneStarCloneCount){
			stars = 1;
		}

        // Stored stars only go up, so a worse replay keeps the earlier best.
        if (stars > completion)
        {
            setLevelStarsAchieved(lvlId, stars);
        }
        int clonesRecord = getClonesRecord(lvlId);

        int timeRecord = getTimeRecord(lvlId);

        // A record of 0 counts as none. The record is replaced on fewer clones, or on equal clones
        // with a shorter time. Time is truncated to whole seconds before both the comparison and
        // the write.
        if (clonesRecord == 0 || clonesRecord > clonesUsed || (clonesRecord == clonesUsed && timeRecord > (int)time))
        {
            setLevelClonesRecord(lvlId, clonesUsed);
            setLevelTimeRecord(lvlId, (int)time);
        }

        // completion is the value read before any update, so listeners receive both the previous
        // and the new star count.
        GlobalCallbacksManager.Instance.missionCompleted(completion, stars, lvlId,  clonesUsed);
	}

	public static float getLevelsPercentageProgress(){

		int maxStars = 0;
		int actualStars = 0;

		foreach(Level level in LevelsSettings.getSettings().getLevels()){
			// Every level adds 3 to the maximum. An empty level list gives 0/0, which is NaN as a
			// float.
			maxStars += 3;
			actualStars += getStarsAchieved(level.level.buildIndex);
		}

		return (float)actualStars / (float)maxStars;
	}

	public static int getAllStarsAchieved(){

		int max = 0;
		
		foreach(Level level in LevelsSettings.getSettings().getLevels()){
		    var cpl = getStarsAchieved(level.level.buildIndex);
		    // Each level's stored value is capped at 3, or at 1 for single-star levels, before it
		    // is added to the total.
		    if (cpl > 3){
		        cpl = 3;
		    }
		    else if (level.level.singleStarLevel && cpl > 1)
		    {
		        cpl = 1;
		    }
			max += cpl;
		}

		return max;
	}
    /// <summary>
    /// Counts levels that have at least one star.
    /// </summary>
    public static int getAllLevelsCompleted()
    {

        int max = 0;

        foreach (Level level in LevelsSettings.getSettings().getLevels())
        {
            var cpl = getStarsAchieved(level.level.buildIndex);
            if (cpl > 0)
            {
                max ++;
            }
        }

        return max;
    }

    public static bool unlockedAll() {

        return PlayerPrefs.GetInt("unlockedall") == 111;

    }


}

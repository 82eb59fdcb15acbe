/*
 * Asset holding the levels list and tips, loaded from Resources; getCurrentLevelSettings returns
 * the level matching the current build index.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelsSettings:ScriptableObject
{
	[SerializeField]
	[HideInInspector]
	private List<Level> levels;

	[SerializeField]
	private string[] tips;

	public List<Level> getLevels()
	{
		return levels;
	}

	public static LevelsSettings getSettings()
	{
		return Resources.Load<LevelsSettings>("Settings/Singleplayer/Levels");
	}

	/// <summary>
	/// Linear search that returns the first match, or null when none matches.
	/// </summary>
	public LevelSettings getLevel(int levelId)
	{
		foreach (Level level in levels)
		{
			if (level.level.buildIndex == levelId)
				return level.level;
		}
		
		return null;
	}

	public static LevelSettings getCurrentLevelSettings()
	{
		return getSettings().getLevel(MainSceneManager.getCurrentBuildIndex());
	}
}

/*
 * On Start, fills the objective text from the current level settings. A custom goal string of two
 * or more characters takes priority; otherwise a fixed message is picked by level type.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectivePanelController : MonoBehaviour
{
    [SerializeField] private Text objectiveText;

    void Start()
    {
        // A goal of length 0 or 1 is treated as absent and falls through to the text chosen by
        // level type.
        if (LevelsSettings.getCurrentLevelSettings().levelGoal.Length > 1)
        {
            objectiveText.text = LevelsSettings.getCurrentLevelSettings().levelGoal;
        }
        else
        {
            switch (LevelsSettings.getCurrentLevelSettings().type)
            {
                case (LevelSettings.LevelType.DEATHMATCH):
                    objectiveText.text = "Kill all the enemy clones!";
                    break;
                case (LevelSettings.LevelType.DESTROY_MACHINE):
                    objectiveText.text = "Destroy the enemy cloning machine!";
                    break;
                case (LevelSettings.LevelType.DEFEND_MACHINE):
                    objectiveText.text = "Defend your cloning machine!";
                    break;
                case (LevelSettings.LevelType.BOSS_FIGHT):
                    objectiveText.text = "Defeat the boss!";
                    break;
                default:
                    objectiveText.text = "Default text";
                    // An unhandled level type still sets placeholder text before throwing, so
                    // Start stops with that text on screen.
                    throw new System.Exception("Undefined objective");
            }
        }
    }
}

/*
 * Fills the pre-round player cards for a skirmish: names, default icons, ratings, rating emblems
 * and friendly or enemy text colours for the attacker and defender slots. The host takes the
 * attacker slot. isHost therefore decides whether the local player or the co-player fills each
 * slot. showFirstRoundResult reuses the same filling and then puts the panel's animator into the
 * switch state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkirmishGameInfoPanelController : MonoBehaviour
{
    [SerializeField]
    private GameObject playersPanel;

    [SerializeField]
    private Text attackerName, defenderName, attackerText, defenderText, attackerRating, defenderRating;

    [SerializeField]
    private Image attackerIcon, defenderIcon;

    [SerializeField]
    private RatingEmblemController attackerRatingEmblem, defenderRatingEmblem;

    [SerializeField]
    Color friendlyColor, enemyColor;

    public void showPreview()
    {
        this.gameObject.SetActive(true);
        playersPanel.SetActive(true);

        // When a first-turn result exists, the animator's secondRound flag is set. Nothing in this
        // method clears it.
        if ((( SkirmishGameController)MultiplayerGameController.GetInstance()).getFirstTurnResult() != null)
        {
            playersPanel.GetComponent<Animator>().SetBool("secondRound", true);
        }

        // When this side is not the host, the co-player is shown as the attacker and the local
        // player as the defender.
        if (!ConnectionController.getInstance().isHost())
        {
            attackerText.color = enemyColor;
            defenderText.color = friendlyColor;
            defenderName.text = "" + PlayfabManager.Instance.getNickname();
            defenderIcon.sprite = PlayerIconsSettings.getSettings().getDefaultIcon(PlayfabManager.Instance.getNickname());
            attackerName.text = "" + ConnectionController.getInstance().getCoplayer().getNickname();
            attackerIcon.sprite = PlayerIconsSettings.getSettings().getDefaultIcon(ConnectionController.getInstance().getCoplayer().getNickname());
            // The local player's rating comes from getUndeductedRating, while the co-player's
            // comes from its own getRating.
            defenderRating.text = "" + SkirmishRatingManager.Instance.getUndeductedRating();
            attackerRating.text = "" + ConnectionController.getInstance().getCoplayer().getRating();
            attackerRatingEmblem.showRating(ConnectionController.getInstance().getCoplayer().getRating());
            defenderRatingEmblem.showRating(SkirmishRatingManager.Instance.getUndeductedRating());
        }
        else
        {
            //local attacker, enemy defender
            attackerText.color = friendlyColor;
            defenderText.color = enemyColor;
            attackerName.text = "" + PlayfabManager.Instance.getNickname();
            attackerIcon.sprite = PlayerIconsSettings.getSettings().getDefaultIcon(PlayfabManager.Instance.getNickname());
            defenderName.text = "" + ConnectionController.getInstance().getCoplayer().getNickname();
            defenderIcon.sprite = PlayerIconsSettings.getSettings().getDefaultIcon(ConnectionController.getInstance().getCoplayer().getNickname());
            defenderRating.text = "" + ConnectionController.getInstance().getCoplayer().getRating();
            attackerRating.text = "" + SkirmishRatingManager.Instance.getUndeductedRating();
            attackerRatingEmblem.showRating(SkirmishRatingManager.Instance.getUndeductedRating());
            defenderRatingEmblem.showRating(ConnectionController.getInstance().getCoplayer().getRating());
        }
    }
    public void showFirstRoundResult()
    {
        showPreview();
        // showPreview may have set secondRound to true, so it is forced back to false before
        // switch is set.
        playersPanel.GetComponent<Animator>().SetBool("secondRound", false);
        playersPanel.GetComponent<Animator>().SetBool("switch", true);
    }
}

/*
 * Fills the scroll strip with one card per configured level, built by cloning hidden templates in
 * the templates' own parent. A level with a double-card sprite uses the wide template and is
 * followed by a clone of the empty spacer card. Each created controller is kept in cards, and
 * scrollToLevel searches that list to shift this strip so that the chosen card sits at the screen
 * centre.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelCardsController : MonoBehaviour
{

    [SerializeField]
    private GameObject cardTemplate;

    [SerializeField]
    private GameObject doubleCardTemplate;

    [SerializeField]
    private GameObject emptyCard;

    private List<LevelCardController> cards;

    void Start()
    {

        createCards();

    }

    void createCards()
    {

        cards = new List<LevelCardController>();

        // List order sets both the card order and the one-based index shown on each card.
        List<Level> levelSettings = LevelsSettings.getSettings().getLevels();

        for (int i = 0; i < levelSettings.Count; i++)
        {

            Level level = levelSettings[i];
            
            GameObject go = null;

            if (level.level.doubleCard != null)
            {

                go = createDoubleCard(level, i + 1);

            }
            else
            {

                go = createMissionCard(level, i + 1);

            }
            
            // These fire for list positions 1 and 2, which are the second and third cards, and
            // pass the card object to the tutorial callbacks.
            if (i == 1) {GlobalCallbacksManager.Instance.firstMissionShown(go); }
            if (i == 2) {GlobalCallbacksManager.Instance.secondMissionShown(go); }
        }

        // The templates are hidden only after the loop, so the clones made from them start out
        // active.
        cardTemplate.SetActive(false);
        doubleCardTemplate.SetActive(false);
        emptyCard.SetActive(false);

    }

    private GameObject createMissionCard(Level level, int index)
    {

        GameObject newCard = Instantiate(cardTemplate);

        newCard.transform.SetParent(cardTemplate.transform.parent, false);

        cards.Add(newCard.GetComponent<LevelCardController>().setup(level, index));
        return newCard;
    }

    private GameObject createDoubleCard(Level level, int index)
    {

        GameObject newCard = Instantiate(doubleCardTemplate);

        newCard.transform.SetParent(doubleCardTemplate.transform.parent, false);

        cards.Add(newCard.GetComponent<LevelCardController>().setup(level, index));

        // The spacer clone goes under the spacer's own parent, directly after the wide card.
        Instantiate(emptyCard, emptyCard.transform.parent);

        return newCard;
    }

    public void scrollToLevel(int levelId)
    {
        print("scrolling to level" + levelId);
        StartCoroutine(scrollToLevelRoutine(levelId));
    }

    /// <summary>
    /// Lets one frame pass before reading the cards' positions. If several cards share the build
    /// index, the last one wins, and if none match, the strip does not move.
    /// </summary>
    private IEnumerator scrollToLevelRoutine(int levelId){
        yield return null;
        LevelCardController levelCard = null;

        foreach (LevelCardController card in cards)
        {
            if (card.getLevel().level.buildIndex == levelId)
            {
                levelCard = card;
            }
        }

        if (levelCard != null)
        {
            // The strip moves left by the card's x offset.
            float xPos = -levelCard.gameObject.GetComponent<RectTransform>().anchoredPosition.x;
            
            // Adds half the screen width converted to units of a 720-high canvas. For example, at
            // 1280x720 this adds 640, and at 2560x1440 it also adds 1280 times 0.5, which is 640.
            xPos += Screen.width / 2f * (720f / Screen.height);
            
            gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(xPos, 0);
        }
    }
}

/*
 * Runs the card-reveal phase after a capsule opens. ShowCards spawns one card per drop into
 * random, distinct slots and prepares the summary. A card is unveiled either by its own click or
 * by the next-card button, which picks the card nearest the pointer. showingReward and
 * unveilingCard limit the reveal to one card at a time. The next-reward button first speeds up the
 * reward being shown, and once OnRewardsShown clears showingReward, the same button discards the
 * card. When the last card is discarded, every reward is dealt and the summary is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CapsuleCards : MonoBehaviour
{
    private static CapsuleCards instance;

    [SerializeField]
    private GameObject cardPrefab = null;
    [SerializeField]
    private Transform cardContent = null;
    [SerializeField]
    private Transform slotTransform = null;

    [SerializeField]
    private Animator cardAnimator = null;

    [SerializeField]
    private GameObject blackPanel = null;

    [SerializeField]
    private Button nextRewardButton = null;
    [SerializeField]
    private CapsuleCardRewards rewards = null;

    [SerializeField]
    private SummaryCards summary = null;

    [SerializeField]
    private Button nextCardButton = null;

    [SerializeField]
    private ContainerOpenedController controller = null;


    List<CapsuleCardEntry> cardEntries;

    CapsuleCardEntry currentCard;

    int remainingCards = 0;

    bool showingReward = false;
    bool speededUp = false;

    bool unveilingCard = false;

    public static CapsuleCards Instance => instance;

    /// <summary>
    /// Only the first enabled instance registers, and nothing here clears it, so Instance keeps
    /// pointing at that object.
    /// </summary>
    void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Awake()
    {
        cardContent.gameObject.SetActive(false);
        nextRewardButton.onClick.AddListener(DiscardCard);
        nextCardButton.onClick.AddListener(OnClick);
    }

    public void ShowCards(List<CapsuleFinalDrop> loot)
    {
        rewards.SetAllRewards(loot);
        remainingCards = loot.Count;
        cardContent.gameObject.SetActive(true);

        cardEntries = new List<CapsuleCardEntry>();

        // GetComponentsInChildren includes slotTransform itself, and each used slot is removed
        // from the list, so the slot tree needs at least as many transforms as there are drops.
        var transforms = new List<Transform>(slotTransform.GetComponentsInChildren<Transform>());

        int i = 0;

        for (int t = 0; t < loot.Count; t++)
        {
            var ind = UnityEngine.Random.Range(0, transforms.Count);
            var card = Instantiate(cardPrefab, transforms[ind], false);
            var summ = card.GetComponent<CapsuleCardEntry>();
            // The second argument counts down: with 3 drops the cards get 2, 1 and 0.
            summ.Set(loot[i], loot.Count - i - 1);
            cardEntries.Add(summ);
            transforms.RemoveAt(ind);
            ++i;
        }

        cardPrefab.SetActive(false);

        cardAnimator.enabled = true;
        summary.Set(controller, loot);
    }

    public void ShowRewards(CapsuleCardEntry cardEntry)
    {
        rewards.ShowReward(cardEntry, OnRewardsShown);
    }

    private void OnRewardsShown()
    {
        showingReward = false;
        controller.ShowTooltip(true);
    }

    public void UnveilCard(CapsuleCardEntry card)
    {
        if (showingReward || unveilingCard)
        {
            return;
        }

        unveilingCard = true;
        controller.ShowTooltip(false);
        showingReward = true;
        currentCard = card;
        // Keeps the world position while moving the card under cardContent, so its slide starts
        // from where it lay.
        card.transform.SetParent(cardContent, true);
        blackPanel.SetActive(true);
        card.Unveil();        
    }

    public void DiscardCard()
    {
        Debug.Log("Trying to discard a card");
        if (showingReward)
        {
            Debug.Log("Speeding up");
            speededUp = true;
            rewards.SpeedUp();
            return;
        }
        else
        {
            speededUp = false;
        }

        // Clearing unveilingCard here is what lets UnveilCard accept the next card.
        unveilingCard = false;

        currentCard.Discard();

        cardEntries.Remove(currentCard);
        blackPanel.SetActive(false);
        rewards.HideRewards();

        remainingCards--;
        if (remainingCards < 1)
        {
            rewards.DealAllRewards();
            // Show summary and celebrate
            summary.Show(true);            
        }
    }

    CapsuleCardEntry FindClosestCardToClick()
    {
        var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        CapsuleCardEntry card = null;

        // Cards more than 1000 world units from the pointer are ignored, which gives null.
        // Discarded cards are already removed from cardEntries.
        float minDistance = 1000;
        for (int i = 0; i < cardEntries.Count; i++)
        {
            var distance = Vector3.Distance(cardEntries[i].transform.position, mousePos);
            if (distance < minDistance)
            {
                card = cardEntries[i];
                minDistance = distance;
            }
        }

        return card;
    }

    private void OnClick()
    {
        var card = FindClosestCardToClick();
        if(card != null)
        {
            UnveilCard(card);
        }
    }
}

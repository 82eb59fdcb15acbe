/*
 * A quest that gains progress on each rating gain while the skirmish rating is at or above the
 * target. It is offered only within a configured rating band.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RatingQuest", menuName = "Quest/Achieve rating")]
public class RatingQuest : Quest {

    [SerializeField]
    private int rating;
    [SerializeField]
    private int maxCurrentRating; //set some max/min rating required to receive this quest
    [SerializeField]
    private int minCurrentRating;

    public override void startTracking(System.Action onQuestCompleted, int index)
    {
        base.startTracking(onQuestCompleted, index);
        Singleton<GlobalCallbacksManager>.Instance.onRatingGained += ratingGained;
    }

    public override void stopTracking()
    {
        base.stopTracking();
        Singleton<GlobalCallbacksManager>.Instance.onRatingGained -= ratingGained;
    }

    void ratingGained()
    {
        int newRating = Singleton<SkirmishRatingManager>.Instance.getRating();
        // Every gain that leaves the rating at or above the target counts, so target 1500 with
        // gains to 1510 and then 1530 adds two.
        if (newRating >= rating)
            incrementProgress();
    }

    public override bool isEligible()
    {
        int currentRating = Singleton<SkirmishRatingManager>.Instance.getRating();
        // Both bounds are inclusive, so min 1000 and max 1200 accept 1000 and 1200 but not 1201.
        if (currentRating > maxCurrentRating || currentRating < minCurrentRating)
            return false;
        return base.isEligible();
    }
}

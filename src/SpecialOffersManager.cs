/*
 * Keeps at most one special offer, chosen by id 1 to 3 and stored with its text and the time it
 * was first seen. Offers are granted when skirmish rating passes 500, 1000 or 1500, or when the
 * Dalvorix mission is completed. bestOfferSeen stops a tier from being granted twice and stops a
 * lower tier after a higher one. An offer expires OFFER_DURATION after offerSeen records the first
 * view, and getCurrentOffer and hasUnseenOffer apply expiry before answering. A purchase plays the
 * reward sequence or adds currency directly, then ends the offer.
 */
using System;
using UnityEngine;

public class SpecialOffersManager : Singleton<SpecialOffersManager>
{
    /// <summary>
    /// 23 hours 54 minutes, counted from the stored seen time.
    /// </summary>
    private readonly TimeSpan OFFER_DURATION = new TimeSpan(23, 54, 0);
    /// <summary>
    /// bestOfferSeen is the highest offer id ever granted; currentOffer is the active id, with 0
    /// meaning no offer.
    /// </summary>
    PersistedValue bestOfferSeen;
    PersistedValue currentOffer;

    /// <summary>
    /// seenDate holds the first view as a decimal UTC file time in a string, and it is null while
    /// the offer is unseen.
    /// </summary>
    PersistedProString seenDate = new PersistedProString("ofr63sen");
    PersistedProString offerText = new PersistedProString("ofr63txt");

    private void Awake()
    {
        currentOffer = new PersistedValue(PersistedKey.CURRENT_SPECIAL_OFFFER, 0);
        bestOfferSeen = new PersistedValue(PersistedKey.BEST_SPECIAL_OFFFER_SEEN, 0);
    }
    public void initialise()
    {
        Singleton<GlobalCallbacksManager>.Instance.onRatingGained += checkForRatingOffer;
        // The mission id is the only argument used from the completion event.
        Singleton<GlobalCallbacksManager>.Instance.onSingleplayerGameCompleted += (id, clns, tm) => { checkForSingleplayerOffer(id); };
    }

    

    public SpecialOffer getCurrentOffer()
    {
        // Expiry is applied first, so an expired offer yields null here.
        checkForOfferEnd();

        if (currentOffer.getValue() == 0)
        {
            return null;
        }
        SpecialOffer offer = null;
        switch (currentOffer.getValue())
        {
            case 1:
                offer = new SpecialOffer(CapsuleSettings.getCapsuleType(3), 300, 2000, offerText.getValue(), "specialoffer1");
                break;   
                     
            case 2:      
                offer = new SpecialOffer(CapsuleSettings.getCapsuleType(4), 800, 5000, offerText.getValue(), "specialoffer2");
                break;   
                     
            case 3:      
                offer = new SpecialOffer(CapsuleSettings.getCapsuleType(5), 1200, 8000, offerText.getValue(), "specialoffer3");
                break;   
        }

        if(seenDate.getValue() != null)
        {
            // EndDate is set only after the offer has been seen; before that it keeps DateTime's
            // default value.
            offer.EndDate = DateTime.FromFileTimeUtc(Convert.ToInt64(seenDate.getValue())) + OFFER_DURATION;
        }

        return offer;
    }

    public void checkForOfferEnd()
    {
        if(seenDate.getValue() != null)
        {
            // Example: an offer seen at 10:00 UTC ends at 09:54 UTC the next day, and any later
            // secure time clears it.
            DateTime end = DateTime.FromFileTimeUtc(Convert.ToInt64(seenDate.getValue())) + OFFER_DURATION;

            if(Singleton<TimeManager>.Instance.GetSecureDate() > end)
            {
                endOffer();
            }
        }
    }

    private void endOffer()
    {
        Debug.Log("Ending offer");
        // bestOfferSeen is kept, so an ended tier is not granted again.
        seenDate.setValue(null);
        currentOffer.setValue(0);
    }

    public void offerSeen()
    {
        if (seenDate.getValue() == null)
        {
            // Only the first view is recorded, so repeat views do not extend the offer.
            seenDate.setValue("" + Singleton<TimeManager>.Instance.GetSecureDate().ToFileTimeUtc());
        }
    }

    public bool hasUnseenOffer()
    {
        checkForOfferEnd();
        // True only for an active offer that has not yet been viewed.
        return currentOffer.getValue() != 0 && seenDate.getValue() == null;
    }

    private void checkForRatingOffer()
    {
        int rating = Singleton<SkirmishRatingManager>.Instance.getRating();

        // Tiers are tested highest first, so one call grants only the best qualifying tier; for
        // example, a rating of 1200 with bestOfferSeen 0 grants offer 2 and skips offer 1. Each
        // grant clears seenDate, which replaces any running offer and restarts the timer at the
        // next view.
        if(bestOfferSeen.getValue() < 3 && rating > 1500)
        {
            seenDate.setValue(null);
            bestOfferSeen.setValue(3);
            currentOffer.setValue(3);
            offerText.setValue("one time value pack reward for reaching 1500 rating");
        }
        else if(bestOfferSeen.getValue() < 2 && rating > 1000)
        {
            seenDate.setValue(null);
            bestOfferSeen.setValue(2);
            currentOffer.setValue(2);
            offerText.setValue("one time value pack reward for reaching 1000 rating");
        }
        else if(bestOfferSeen.getValue() < 1 && rating > 500)
        {
            seenDate.setValue(null);
            bestOfferSeen.setValue(1);
            currentOffer.setValue(1);
            offerText.setValue("one time value pack reward for reaching 500 rating");
        }
        
    }

    private void checkForSingleplayerOffer(int missionCompletedId)
    {
        // Grants offer 2 only if neither offer 2 nor offer 3 has been granted before.
        if (bestOfferSeen.getValue() < 2 && missionCompletedId == (int)LevelsProgressManager.MissionIndex.Dalvorix)
        {
            seenDate.setValue(null);
            bestOfferSeen.setValue(2);
            currentOffer.setValue(2);
            offerText.setValue("one time value pack reward for completing singleplayer");
        }
    }

    public void offerPurchased(int id)
    {
        // Ids outside 1 to 3 start no routine, so the offer is not ended.
        switch (id)
        {
            case 1:
                // The coin, DNA and capsule values match those getCurrentOffer builds for the same
                // id.
                StartCoroutine(offerPurchaseRoutine(300, 2000, 3));
                break;
            case 2:
                StartCoroutine(offerPurchaseRoutine(800, 5000, 4));
                break;
            case 3:
                StartCoroutine(offerPurchaseRoutine(1200, 8000, 5));
                break;
        }
    }

    private System.Collections.IEnumerator offerPurchaseRoutine(int coins, int dna, int capsuleId)
    {
        // With the offer screen present, this branch plays the two currency drops, opens the
        // capsule and closes the screen. In the else branch coins and DNA are added directly and
        // no capsule is opened.
        if (SpecialOfferController.instance != null)
        {

            TopBarController.Instance.showCurrencyDrop(true, coins, SpecialOfferController.instance.coin);
            yield return new WaitForSecondsRealtime(0.7f);
            TopBarController.Instance.showCurrencyDrop(false, dna, SpecialOfferController.instance.dna);

            yield return new WaitForSecondsRealtime(1f);
            Singleton<ContainersManager>.Instance.openContainer(CapsuleSettings.getCapsuleType(capsuleId));
            yield return new WaitForSecondsRealtime(2f);
            SpecialOfferController.instance.noOffer();
        }
        else
        {
            Singleton<CurrencyManager>.Instance.AddCoins(coins);
            Singleton<CurrencyManager>.Instance.AddDNA(dna);
        }
        // On the screen branch this runs after the waits, about 3.7 seconds later.
        endOffer();
    }

}

/// <summary>
/// A display record for one offer; only EndDate can change after construction.
/// </summary>
public class SpecialOffer
{
    public SpecialOffer(CapsuleType capsule, int coins, int dna, string text, string iAPName)
    {
        this.capsule = capsule;
        this.coins = coins;
        this.dna = dna;
        this.text = text;
        this.iAPName = iAPName;
	}

    private CapsuleType capsule;
    private int coins;
    private int dna;
    private string text;
    private DateTime endDate;
    private string iAPName;

    public CapsuleType Capsule
    {
        get
        {
            return capsule;
        }
    }

    public int Coins
    {
        get
        {
            return coins;
        }
    }

    public int Dna
    {
        get
        {
            return dna;
        }
    }

    public string Text
    {
        get
        {
            return text;
        }
    }

    public DateTime EndDate
    {
        get
        {
            return endDate;
        }

        set
        {
            endDate = value;
        }
    }

    public string IAPName
    {
        get
        {
            return iAPName;
        }

    }
}

/*
 * Keeps the full list of capsule drops and the reward entry currently on screen. ShowReward,
 * SpeedUp and HideRewards act on that one entry. DealAllRewards grants every drop at the end and
 * then clears the persisted crash-protection values.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CapsuleCardRewards : MonoBehaviour
{
    private RewardEntry currentReward;

    List<CapsuleFinalDrop> allRewards; 

    void Start()
    {
        gameObject.SetActive(false);
    }

    public void SetAllRewards(List<CapsuleFinalDrop> all)
    {
        allRewards = all;
    }

    public void ShowReward(CapsuleCardEntry cardEntry, Action callback)
    {
        currentReward = cardEntry.Reward;
        currentReward.SetNShow(callback, cardEntry.lootData);
    }

    public void SpeedUp()
    {
        if (currentReward != null)
            currentReward.SpeedUp();
    }

    public void HideRewards()
    {
        if (currentReward != null)
            currentReward.Hide();
    }

    public void DealAllRewards()
    {
        // Coins are checked before DNA, and a drop with neither flag is granted as unit cards for
        // its unitId.
        foreach (CapsuleFinalDrop fd in allRewards)
        {
            if (fd.isCoins)
            {
                Singleton<CurrencyManager>.Instance.AddCoins(fd.amount);
            }
            else if (fd.isDna)
            {
                Singleton<CurrencyManager>.Instance.AddDNA(fd.amount);
            }
            else
            {
                Singleton<UserProgressManager>.Instance.addUnitCards(fd.unitId, fd.amount);
            }
        }

        StopCrashProtection();
       
    }

    /// <summary>
    /// Resets the opening-capsule crash marker to -1 and clears the stored string, after every
    /// reward has been granted.
    /// </summary>
    private void StopCrashProtection()
    {
        PersistedValue protectionCrashId = new PersistedValue(PersistedKey.OPENING_CAPSULE_CRASHED, -1);
        protectionCrashId.setValue(-1);
        PersistedProString milisStringProtection = new PersistedProString("ctijaj8l");
        milisStringProtection.setValue(null);
    }
}

/*
 * Tracks three persisted capsule slots and the single slot being unlocked. A stored value of 0
 * means an empty slot, and -1 means no unlock is in progress. The unlock start is persisted as a
 * UTC file-time string. Slot state is derived on demand by comparing the start plus OpeningHours
 * with the secure date, and the static OnStateChanged action lets listeners refresh after changes.
 * A slot is filled by storing a capsule, timed by setOpeningSlot, and emptied again by
 * setCapsuleUnlockedAndOpened.
 */
using System;
using UnityEngine;

public class CapsuleOpeningManager : Singleton<CapsuleOpeningManager>
{
    public static Action OnStateChanged;

    PersistedValue openingCapsuleSlotId;
    PersistedProString openingCapsuleSlotStarted;

    PersistedValue[] storedCapsules = new PersistedValue[3];

    private void Awake()
    {
        storedCapsules[0] = new PersistedValue(PersistedKey.STORED_CAPSULE1, 0);
        storedCapsules[1] = new PersistedValue(PersistedKey.STORED_CAPSULE2, 0);
        storedCapsules[2] = new PersistedValue(PersistedKey.STORED_CAPSULE3, 0);
        openingCapsuleSlotId = new PersistedValue(PersistedKey.UNLOCKING_SLOT, -1);
        openingCapsuleSlotStarted = new PersistedProString("sltOpnT2m");
    }

    public bool isOpeningCapsule()
    {
        return openingCapsuleSlotId.getValue() != -1;
    }

    /// <summary>
    /// slotId must be 0 to 2. An empty slot returns null, and an unknown stored id makes
    /// CapsuleSettings throw.
    /// </summary>
    public CapsuleType getStoredCapsule(int slotId)
    {
        var capsuleType = storedCapsules[slotId].getValue();

        if (capsuleType == 0) { return null; }
        return CapsuleSettings.getCapsuleType(capsuleType);
    }

    public bool canStoreCapsule()
    {
        foreach(var capsule in storedCapsules)
        {
            if(capsule.getValue() == 0)
            {
                return true;
            }
        }
        return false;
    }

    public void setStoredCapsule(int slotId, CapsuleType capsule)
    {
        storedCapsules[slotId].setValue(capsule.CapsuleId);
        if (OnStateChanged != null)
        {
            OnStateChanged.Invoke();
        }
    }

    public CapsuleSlotState getSlotState(int slotId)
    {
        var capsule = getStoredCapsule(slotId);
        if (capsule == null)
        {
            return CapsuleSlotState.EMPTY;
        } 
        // A capsule counts as OPENED only once its deadline is strictly before the secure date.
        if (openingCapsuleSlotId.getValue() == slotId)
        {
            if (getOpeningStartedTime().AddHours(capsule.OpeningHours) < Singleton<TimeManager>.Instance.GetSecureDate())
            {
                return CapsuleSlotState.OPENED;
            }
            return CapsuleSlotState.OPENING;
        }
        return CapsuleSlotState.IDLE;
    }

    public void checkForCapsuleUnlocked()
    {
        if (OnStateChanged != null)
        {
            OnStateChanged.Invoke();
        }
    }

    /// <summary>
    /// Needs an unlock in progress, because -1 would be used as a slot index. The span turns
    /// negative once the deadline has passed.
    /// </summary>
    public TimeSpan getTimespanToOpen()
    {
        var capsule = getStoredCapsule(openingCapsuleSlotId.getValue());
        var finalTime = getOpeningStartedTime().AddHours(capsule.OpeningHours) - Singleton<TimeManager>.Instance.GetSecureDate();
        return finalTime;
    }

    public void setOpeningSlot(int slotId, bool faster)
    {
        openingCapsuleSlotId.setValue(slotId);
        // The capsule is read back through the slot id just stored, so the id must be set first.
        var capsule = getStoredCapsule(openingCapsuleSlotId.getValue());
        TimeSpan offset =  new TimeSpan(0);
        if (faster)
        {
            // Backdates the start by the larger half: 5 hours gives 5 - 2 = 3 hours off, leaving 2
            // hours to wait.
            var timeDecrement = capsule.OpeningHours - (capsule.OpeningHours / 2);
            offset = new TimeSpan(timeDecrement, 0, 0);
        }
        setOpeningStartedTime(offset);
        if (OnStateChanged != null)
        {
            OnStateChanged.Invoke();
        }

        // Minutes left, e.g. (5 - 3) * 60 = 120.
        var timeToCalculateNotification = (capsule.OpeningHours - (int)offset.TotalHours) * 60;
        Singleton<NotificationsManager>.Instance.scheduleCapsuleNotification(timeToCalculateNotification, capsule.CapsuleName);
    }

    public void setCapsuleUnlockedAndOpened()
    {
        // The capsule is looked up and handed to ContainersManager before the slot is emptied and
        // the unlock id is reset, because both lookups depend on the current slot id.
        Singleton<ContainersManager>.Instance.openContainer(Singleton<CapsuleOpeningManager>.Instance.getStoredCapsule(openingCapsuleSlotId.getValue()));

        storedCapsules[openingCapsuleSlotId.getValue()].setValue(0);
        openingCapsuleSlotId.setValue(-1);
        if (OnStateChanged != null)
        {
            OnStateChanged.Invoke();
        }
        Singleton<NotificationsManager>.Instance.cancelCapsuleNotification();
    }

    private DateTime getOpeningStartedTime()
    {
        // Parses the persisted string back into the 64-bit UTC file time that
        // setOpeningStartedTime wrote.
        return DateTime.FromFileTimeUtc(Convert.ToInt64(openingCapsuleSlotStarted.getValue()));
    }

    private void setOpeningStartedTime(TimeSpan offset)
    {
        openingCapsuleSlotStarted.setValue("" + (Singleton<TimeManager>.Instance.GetSecureDate() - offset).ToFileTimeUtc());
    }

    /// <summary>
    /// Fills the first empty slot and does nothing when all three are full. Unlike
    /// setStoredCapsule, it raises no OnStateChanged.
    /// </summary>
    public void storeCapsule(CapsuleType capsule)
    {
        foreach(var slot in storedCapsules)
        {
            if(slot.getValue() == 0)
            {
                slot.setValue(capsule.CapsuleId);
                return;
            }
        }
    }
}

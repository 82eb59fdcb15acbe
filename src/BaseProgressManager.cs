/*
 * Persists the player's base: the selected layout id, the selected skin id, per-slot content ids
 * and per-id unlock flags, each held in a PersistedValue whose key is suffixed with an id.
 * getCurrentBase builds a fresh CloneBase snapshot from storage on every call instead of caching
 * one. Slot, layout and skin changes are announced through GlobalCallbacksManager. A layout change
 * empties every slot, and checkBaseMaxed empties them when the equipped units' summed capacity
 * exceeds the current layout's capacity.
 */
using UnityEngine;

/// <summary>
/// Manages the player's progress on Clone - the physical base.
/// </summary>
public class BaseProgressManager
{
    /// <summary>
    /// Both ids default to 1, which the unlock checks treat as unlocked without a stored flag, so a
    /// fresh player starts on usable selections.
    /// </summary>
    private PersistedValue currentLayout = new PersistedValue(PersistedKey.BASE_LAYOUT_SELECTED, 1);
    private PersistedValue currentSkin = new PersistedValue(PersistedKey.BASE_SKIN_SELECTED, 1);

    public int getSlotContent(int slotId)
    {
        // A slot that was never written reads as 0, which the rest of the class treats as empty.
        PersistedValue content = new PersistedValue(PersistedKey.BASE_SLOT_CONTENT.setSuffix(slotId), 0);
        return content.getValue();
    }

    public void setSlotContent(int slotId, IUnit content)
    {
        // A null unit is stored as id 0, which clears the slot.
        if (content == null)
        {
            setSlotContent(slotId, 0);
        }
        else
        {
            setSlotContent(slotId, content.getIUnitId());
        }
    }

    public void setSlotContent(int slotId, int contentId)
    {
        PersistedValue content = new PersistedValue(PersistedKey.BASE_SLOT_CONTENT.setSuffix(slotId), 0);
        // Writing the id already stored returns early, so listeners only hear about real changes.
        if (content.getValue() == contentId)
        {
            return;
        }
        content.setValue(contentId);
        // The callback gets the value read back from storage rather than the argument.
        Singleton<GlobalCallbacksManager>.Instance.baseSlotContentChanged(slotId, getSlotContent(slotId));
    }

    public CloneBase getCurrentBase()
    {
        // The slot count is fixed at five here, and every slot loop in the class takes its length
        // from this array.
        CloneBase cloned = new CloneBase(new int[5], currentLayout.getValue(), currentSkin.getValue());

        for (int i = 0; i < cloned.SlotContent.Length; i++)
        {
            cloned.SlotContent[i] = getSlotContent(i);
        }

        return cloned;
    }

    public BaseLayout getCurrentBaseLayout()
    {
        return BaseSettings.getSettings().getLayout(currentLayout.getValue());
    }

    public BaseSkin getCurrentBaseSkin()
    {
        return BaseSettings.getSettings().getSkin(currentSkin.getValue());
    }

    public void setCurrentBaseLayout(int layoutId)
    {
        if (currentLayout.getValue() == layoutId)
        {
            return;
        }
        currentLayout.setValue(layoutId);

        // Slots are cleared after the new layout id is stored, so each slot-change callback fires
        // under the new layout, and the layout callback fires last.
        clearSlots();

        Singleton<GlobalCallbacksManager>.Instance.baseLayoutChanged();
    }

    public void setCurrentBaseSkin(int skinId)
    {
        // Unlike the layout setter, this writes and notifies even when the id is unchanged, and it
        // leaves the slots alone.
        currentSkin.setValue(skinId);
        Singleton<GlobalCallbacksManager>.Instance.baseSkinChanged();
    }

    public bool isLayoutUnlocked(int layoutId)
    {
        // Id 1 needs no stored flag, so setLayoutUnlocked only matters for other ids.
        if (layoutId == 1)
        {
            return true;
        }
        PersistedValue content = new PersistedValue(PersistedKey.BASE_LAYOUT_UNLOCKED.setSuffix(layoutId), 0);
        return content.getBool();
    }

    public bool isSkinUnlocked(int skinId)
    {
        if (skinId == 1)
        {
            return true;
        }
        PersistedValue content = new PersistedValue(PersistedKey.BASE_SKIN_UNLOCKED.setSuffix(skinId), 0);
        return content.getBool();
    }

    public void setLayoutUnlocked(int layoutId)
    {
        PersistedValue content = new PersistedValue(PersistedKey.BASE_LAYOUT_UNLOCKED.setSuffix(layoutId), 0);
        content.setBool(true);
    }

    public void setSkinUnlocked(int skinId)
    {
        PersistedValue content = new PersistedValue(PersistedKey.BASE_SKIN_UNLOCKED.setSuffix(skinId), 0);
        content.setBool(true);
    }

    /**
     * Makes sure, that the content of the current base does not exceed it's maximum capacity.
     * This may happen when a unit is downgraded or base layout is changed so that the capacity is reduced.
     * If it's exceeded, all units are uequipped.
     */
    public void checkBaseMaxed()
    {
        // Example: slots holding units of capacity 2 and 3 use 5; a layout capacity of 4 clears
        // every slot, while a capacity of 5 changes nothing.
        CloneBase cloned = getCurrentBase();
        int capactityUsed = 0;

        for (int i = 0; i < cloned.SlotContent.Length; i++)
        {
            if (cloned.SlotContent[i] != 0)
            {
                capactityUsed += UnitsSettings.getIUnit(cloned.SlotContent[i]).getIUnitBaseCapacity();
            }
        }

        // The capacity is read through the UserProgressManager singleton's BaseProgressManager
        // rather than through this instance.
        if (capactityUsed > Singleton<UserProgressManager>.Instance.getBaseProgress().getCurrentBaseLayout().getCapacity())
        {
            clearSlots();
        }
    }

    private void clearSlots()
    {
        CloneBase cloned = getCurrentBase();
        for (int i = 0; i < cloned.SlotContent.Length; i++)
        {
            // Each slot goes through setSlotContent, so a callback fires for every slot that was
            // not already empty.
            setSlotContent(i, 0);
        }
    }


    public bool hasEquippedSomething()
    {
        // Returns true at the first non-empty slot and false only when all five are 0.
        int[] content = getCurrentBase().SlotContent;

        for(int i = 0; i < content.Length; i++)
            if (content[i] != 0)
                return true;

        return false;
    }
}

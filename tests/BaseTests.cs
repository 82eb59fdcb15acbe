using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BaseTests : GameTest
{
    static int Slot(int slot) => Persisted(PersistedKey.BASE_SLOT_CONTENT.setSuffix(slot));

    static T Idle<T>(params (string field, object value)[] fields) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        foreach (var (field, value) in fields) Set(c, field, value);
        return c;
    }

    [Fact]
    public void DeployedSlotIsSavedAndAnnouncedOncePerChange()
    {
        var changes = 0;
        Singleton<GlobalCallbacksManager>.Instance.onBaseSlotContentChanged += (slot, content) => changes++;
        var progress = Singleton<UserProgressManager>.Instance.getBaseProgress();
        progress.setSlotContent(0, UnitsSettings.getUnit(4));
        progress.setSlotContent(1, 202);
        progress.setSlotContent(1, 202);
        Assert.Equal(4, Slot(0));
        Assert.Equal(202, Slot(1));
        Assert.Equal(2, changes);
        Assert.Equal(new[] { 4, 202, 0, 0, 0 }, progress.getCurrentBase().SlotContent);
    }

    [Fact]
    public void BaseIsEmptiedWholeOnlyWhenOverCapacity()
    {
        // layout 1 holds 500: 200 + 150 + 150 fills it exactly and survives the start check
        var saved = new BaseProgressManager();
        saved.setSlotContent(0, 4);
        saved.setSlotContent(1, 3);
        saved.setSlotContent(2, 202);
        var progress = Singleton<UserProgressManager>.Instance.getBaseProgress();
        Frames(1);
        Assert.Equal(new[] { 4, 3, 202, 0, 0 }, progress.getCurrentBase().SlotContent);
        progress.setSlotContent(3, 201);
        progress.checkBaseMaxed();
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, progress.getCurrentBase().SlotContent);
    }

    [Fact]
    public void LayoutAndSkinAreBoughtAndSelected()
    {
        mAudioManager.Instance.setSfxEnabled(false);
        new PersistedValue(PersistedKey.DNA, 0).setValue(400);
        Singleton<CurrencyManager>.Instance.AddCoins(500);
        var progress = Singleton<UserProgressManager>.Instance.getBaseProgress();
        progress.setSlotContent(0, 1);
        var layoutDetail = Make<LayoutSelectionDetailController>(("content", BaseSettings.getSettings().getLayout(2)), ("preview", Make<Image>()),
            ("buyButton", new GameObject()), ("selectButton", new GameObject()), ("selected", new GameObject()), ("locked", new GameObject()));
        var layouts = Idle<LayoutSelectionController>(("detail", layoutDetail), ("selectedLayout", BaseSettings.getSettings().getLayout(2)));
        var skinDetail = Make<SkinDetailController>(("content", BaseSettings.getSettings().getSkin(2)), ("preview", Make<Image>()),
            ("buyButton", new GameObject()), ("selectButton", new GameObject()), ("selected", new GameObject()), ("locked", new GameObject()));
        var skins = Idle<SkinSelectionController>(("detail", skinDetail), ("selectedSkin", BaseSettings.getSettings().getSkin(2)));
        SetStatic(typeof(BaseDetailNavigator), "instance", Idle<BaseDetailNavigator>(("layoutSelection", layouts), ("skinSelection", skins)));

        layouts.layoutBuy();
        Assert.Equal(100, Singleton<CurrencyManager>.Instance.GetCurrentDNA());
        Assert.True(progress.isLayoutUnlocked(2));
        layouts.layoutSelected();
        Assert.Equal(2, Persisted(PersistedKey.BASE_LAYOUT_SELECTED));
        Assert.Equal(0, Slot(0));

        skins.skinBuy();
        Assert.Equal(0, Singleton<CurrencyManager>.Instance.GetCurrentCoins());
        Assert.True(progress.isSkinUnlocked(2));
        skins.skinSelected();
        Assert.Equal(2, Persisted(PersistedKey.BASE_SKIN_SELECTED));
    }

    [Fact]
    public void LayoutCostingMoreDnaThanOwnedStaysLocked()
    {
        mAudioManager.Instance.setSfxEnabled(false);
        new PersistedValue(PersistedKey.DNA, 0).setValue(299);
        var layouts = Idle<LayoutSelectionController>(("selectedLayout", BaseSettings.getSettings().getLayout(2)));
        layouts.layoutBuy();
        Assert.Equal(299, Singleton<CurrencyManager>.Instance.GetCurrentDNA());
        Assert.False(Singleton<UserProgressManager>.Instance.getBaseProgress().isLayoutUnlocked(2));
        Assert.True(Singleton<UserProgressManager>.Instance.getBaseProgress().isLayoutUnlocked(1));
    }
}

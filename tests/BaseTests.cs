/*
 * Drives the base editing and ranked entry flows of the lobby without a player: Lobby() loads and
 * wires the lobby, and each test calls controller handlers such as clicked, deploy or layoutBuy
 * directly, reads private fields through Get and checks persisted values through Persisted and
 * Slot. State carries between steps through the persisted store and singletons such as
 * UserProgressManager, so the steps run in order and each assert sees the effects of the calls
 * before it. Frames and Headless.RunUntil advance the simulated clock where a result needs frames
 * or real time to pass.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BaseTests : ShopSceneTest
{
    /// <summary>
    /// Persisted content id of one base slot; each slot has its own BASE_SLOT_CONTENT key with the
    /// slot number as suffix, and the asserts read 0 as empty.
    /// </summary>
    static int Slot(int slot) => Persisted(PersistedKey.BASE_SLOT_CONTENT.setSuffix(slot));

    // After a start past the prologue, the lobby scene (build index 5) as the scene places it: the base
    // navigator with its panels, each card template in its strip.
    internal static BaseDetailNavigator Lobby()
    {
        // Stored before StartGame so the started game already sees one star on level 6.
        new PersistedValue(PersistedKey.LEVEL_STARS.setSuffix(6), 0).setValue(1);
        StartGame();
        SceneManager.LoadScene(5);
        // One frame lets the scene load take effect before the panels are built into it.
        Frames(1);
        // Each card template gets its own new Strip RectTransform as parent, with
        // worldPositionStays false so its local values stay as built.
        T Template<T>() where T : Component
        {
            var c = Build<T>();
            c.transform.SetParent(new GameObject("Strip", typeof(RectTransform)).transform, false);
            return c;
        }
        Make<ConnectionController>();
        var points = Make<Text>();
        points.gameObject.AddComponent<SoftShadow>();
        // Build sets the named fields, so the three selection panels, their card templates and the
        // detail panel with its basepoints Text are wired in before the navigator starts.
        var lobby = Build<BaseDetailNavigator>(
            ("slotSelection", Build<BaseSlotContentSelectionController>(("cardTemplate", Template<BaseSlotContentCardController>()),
                ("detail", Build<BaseSlotContentDetailController>(("basepoints", points))))),
            ("layoutSelection", Build<LayoutSelectionController>(("cardTemplate", Template<LayoutCardController>()))),
            ("skinSelection", Build<SkinSelectionController>(("cardTemplate", Template<SkinCardController>()))));
        ((Component)Get(lobby, "connectionStarter")).gameObject.AddComponent<Animator>();
        // Two frames let the navigator and its panels run their startup before the lobby is handed
        // back.
        Frames(2);
        return lobby;
    }

    /// <summary>
    /// Label text in the form used/limit, such as 0/500 for an empty base.
    /// </summary>
    static string PointsLabel(BaseDetailNavigator lobby) => ((Text)Get(lobby, "basePointsLimit")).text;

    /// <summary>
    /// Tapping slot 2 lists the single owned unit; choosing and deploying it stores content 1 in
    /// slot 2, fires one change event and uses 100 of the 500 points.
    /// </summary>
    [Fact]
    public void BaseEditingDeploysAnOwnedUnitIntoASlotAndCancelKeepsIt()
    {
        var lobby = Lobby();
        var changes = 0;
        Singleton<GlobalCallbacksManager>.Instance.onBaseSlotContentChanged += (slot, content) => changes++;
        var slots = ((BaseLayoutPreviewController)Get(lobby, "basePreview")).getSlots();
        Assert.Equal("0/500", PointsLabel(lobby));

        slots[2].clicked();
        var selection = (BaseSlotContentSelectionController)Get(lobby, "slotSelection");
        var card = Assert.Single((List<GameObject>)Get(selection, "cards"));
        card.GetComponent<BaseSlotContentCardController>().clicked();
        ((BaseSlotContentDetailController)Get(selection, "detail")).deploy();

        Assert.Equal(1, Slot(2));
        Assert.Equal(1, changes);
        Assert.Equal("100/500", PointsLabel(lobby));
        Assert.Equal(1, ((RectTransform)Get(slots[2], "contentContainer")).childCount);
        // A deploy closes the selection panel; reopening it and hiding without a choice leaves
        // slot 2 and the label unchanged.
        Assert.False(selection.gameObject.activeSelf);
        slots[2].clicked();
        selection.hide();
        Assert.Equal(1, Slot(2));
        Assert.Equal("100/500", PointsLabel(lobby));
    }

    [Fact]
    public void BaseIsEmptiedWholeOnlyWhenOverCapacity()
    {
        // layout 1 holds 500: 200 + 150 + 150 fills it exactly and survives the start check
        var saved = new BaseProgressManager();
        // The three slots are stored through a new BaseProgressManager before the singleton's base
        // progress is read, so the stored base is what is checked after one frame.
        saved.setSlotContent(0, 4);
        saved.setSlotContent(1, 3);
        saved.setSlotContent(2, 202);
        var progress = Singleton<UserProgressManager>.Instance.getBaseProgress();
        Frames(1);
        Assert.Equal(new[] { 4, 3, 202, 0, 0 }, progress.getCurrentBase().SlotContent);
        // Slot 3 with 201 pushes the total past 500, and checkBaseMaxed then empties all five
        // slots, not only the last one filled.
        progress.setSlotContent(3, 201);
        progress.checkBaseMaxed();
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, progress.getCurrentBase().SlotContent);
    }

    /// <summary>
    /// Layout 2 costs one DNA more than the wallet starts with: the first buy fails, and after 101
    /// more DNA the buy leaves 100, so the price is start + 101 - 100.
    /// </summary>
    [Fact]
    public void LayoutAndSkinAreBoughtAndSelectedOnlyWhenAffordable()
    {
        var lobby = Lobby();
        var wallet = Wallet(500, 299);
        var progress = Singleton<UserProgressManager>.Instance.getBaseProgress();
        // Slot 0 is filled first so the asserts after selecting layout 2 can show that switching
        // layouts empties the base and raises the limit to 700.
        progress.setSlotContent(0, 1);

        lobby.showLayouts();
        var layouts = (LayoutSelectionController)Get(lobby, "layoutSelection");
        ((List<LayoutCardController>)Get(layouts, "cards"))[1].clicked();
        layouts.layoutBuy();
        Assert.False(progress.isLayoutUnlocked(2));
        wallet.AddDNA(101);
        layouts.layoutBuy();
        Assert.Equal(100, wallet.GetCurrentDNA());
        Assert.True(progress.isLayoutUnlocked(2));
        layouts.layoutSelected();
        Assert.Equal(2, Persisted(PersistedKey.BASE_LAYOUT_SELECTED));
        Assert.Equal(0, Slot(0));
        Assert.Equal("0/700", PointsLabel(lobby));
        Assert.Equal("LayoutPreview2(Clone)", ((Component)Get(lobby, "basePreview")).name);
        Assert.False(layouts.gameObject.activeSelf);

        lobby.showSkins();
        var skins = (SkinSelectionController)Get(lobby, "skinSelection");
        ((List<SkinCardController>)Get(skins, "cards"))[1].clicked();
        // The skin costs all starting coins: buying leaves 0, and selecting stores skin 2, swaps
        // the background for a SkinPreview2 clone and closes the panel.
        skins.skinBuy();
        Assert.Equal(0, wallet.GetCurrentCoins());
        Assert.True(progress.isSkinUnlocked(2));
        skins.skinSelected();
        Assert.Equal(2, Persisted(PersistedKey.BASE_SKIN_SELECTED));
        Assert.Equal("SkinPreview2(Clone)", ((Component)Get(lobby, "baseBackground")).name);
        Assert.False(skins.gameObject.activeSelf);
    }

    [Fact]
    public void RankedMatchmakingFromTheLobbyReachesARoom()
    {
        var lobby = Lobby();
        UserProgressManager.Instance.TutorialStage = 6;
        // the lobby starts connecting; the version host does not resolve here (its lookup takes real time), so it shows "not connected"
        var starter = ((Component)Get(lobby, "connectionStarter")).GetComponent<Animator>();
        // Each poll sleeps 1 ms so real time passes for the lookup while frames run; 12000 here
        // and 3000 below are the limits given to RunUntil.
        Assert.True(Headless.RunUntil(() => { System.Threading.Thread.Sleep(1); return starter.GetBool("notconnected"); }, 12000));
        lobby.rankedEnter();
        var panel = Get(lobby, "skirmishPanel");
        // After rankedEnter the skirmish panel must report the co-player as connected, and only
        // then does the active scene switch to build index 37.
        Assert.True(Headless.RunUntil(() => ((Text)Get(panel, "coplayerSubtext")).text == "connected", 3000));
        Assert.True(Headless.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 37, 3000));
    }
}

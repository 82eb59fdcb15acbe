/*
 * Runs the base-editing lobby screen. It builds a preview of the current base layout and a
 * background from the current skin, keeps a "deployed/capacity" points label current, and opens
 * the slot, layout and skin pickers by setting flags on the sidebar animator. While the component
 * is enabled, global callbacks for slot, layout and skin changes rebuild the matching part. When a
 * connection starts, a coroutine eases the scroll content toward a target position and then raises
 * the base-opened callback. Each frame the sidebar's "in" flag follows the content's horizontal
 * position, unless showSidebar has taken over.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

public class BaseDetailNavigator : mLobbyNavigator {

    [SerializeField]
    RectTransform content;
    [SerializeField]
    LowFundsDialogController lowFunds;
    [SerializeField]
    BaseSlotContentSelectionController slotSelection;
    [SerializeField]
    RectTransform basePreviewContainer;
    [SerializeField]
    RectTransform baseBackgroundContainer;
    [SerializeField]
    RectTransform baseBackgroundFollowTarget;
    /// <summary>
    /// Both are created from prefabs at runtime, and each rebuild destroys the previous instance
    /// first.
    /// </summary>
    BaseLayoutPreviewController basePreview;
    BaseBackgroundScroller baseBackground;
    [SerializeField]
    Text basePointsLimit;
    [SerializeField]
    TutorialElement fightButtonTutorial;
    public TutorialElement FightButtonTutorial { get { return fightButtonTutorial; } }
    [SerializeField]
    Animator sidebarAnimator;
    [SerializeField]
    LayoutSelectionController layoutSelection;
    [SerializeField]
    SkinSelectionController skinSelection;
    [SerializeField]
    ScrollRect baseScroll;
    [SerializeField]
    ParticleSystem smoke;
    /// <summary>
    /// showSidebar sets this flag. While it is true, checkSideBarState drives "in" to false and
    /// ignores the -25 threshold until the content moves more than 50 units from
    /// showingSidebarPosition.
    /// </summary>
    bool showingSidebar;
    float showingSidebarPosition;

    /// <summary>
    /// Mirrors the animator's "in" flag, so SetBool is only called when the value actually changes.
    /// </summary>
    bool sideBarIn = true;

    public static BaseDetailNavigator instance;

    /// <summary>
    /// Unlike the static instance set in Awake, this casts the scene navigator, and the cast throws
    /// InvalidCastException if the current navigator is another type.
    /// </summary>
    public static BaseDetailNavigator getInstance()
    {
        return (BaseDetailNavigator)SceneNavigator.Instance;
    }

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }

    protected override void Start()
    {
        // The preview must exist before the label is computed, because getBasePointsDeployed reads
        // its slots from basePreview.
        showBasePreview();
        showBasepointLimit();

        sidebarAnimator.SetBool("in", sideBarIn);

        base.Start();
    }

    protected override void ConnectionStarted()
    {
        base.ConnectionStarted();

        // Scrolls to the far end (percentage 1) once a connection starts.
        scrollTo(1);
    }

    private void OnEnable()
    {
        Singleton<GlobalCallbacksManager>.Instance.onBaseSlotContentChanged += slotContentChanged;
        Singleton<GlobalCallbacksManager>.Instance.onBaseLayoutChanged += layoutChanged;
        Singleton<GlobalCallbacksManager>.Instance.onBaseSkinChanged += skinChanged;

        BaseSlotContentSelectionController.slotSelectionClosed += slotSelectionClosed;
    }

    void slotSelectionClosed()
    {
        sidebarAnimator.SetBool("hide", false);
    }

    private void OnDisable()
    {
        // Removes the same four handlers that OnEnable added, so the global managers do not call
        // back into a disabled navigator.
        Singleton<GlobalCallbacksManager>.Instance.onBaseSlotContentChanged -= slotContentChanged;
        Singleton<GlobalCallbacksManager>.Instance.onBaseLayoutChanged -= layoutChanged;
        BaseSlotContentSelectionController.slotSelectionClosed -= slotSelectionClosed;
        Singleton<GlobalCallbacksManager>.Instance.onBaseSkinChanged -= skinChanged;
    }

    void slotContentChanged(int slotId, int contentId)
    {
        showBasepointLimit();
    }

    void showBasePreview()
    {
        buildBackground();
        buildLayout();
    }

    void skinChanged()
    {
        buildBackground();
    }

    void layoutChanged()
    {
        buildLayout();
        showBasepointLimit();
        smoke.Play();
        Singleton<mSfxManager>.Instance.playClip(mSfxClip.ENERGY_WOOSH2,0.18f);
    }

    void buildBackground()
    {
        if (baseBackground != null)
        {
            // Destroy takes effect at the end of the frame, so the old background still exists for
            // the rest of this frame next to the new one.
            Destroy(baseBackground.gameObject);
        }
        baseBackground = Instantiate(Singleton<UserProgressManager>.Instance.getBaseProgress().getCurrentBaseSkin().getPreviewPrefab(), baseBackgroundContainer).GetComponent<BaseBackgroundScroller>();
        // This call must follow the instantiation, because the scroller reads its follow target
        // every LateUpdate. If the prefab lacks a BaseBackgroundScroller, GetComponent returns
        // null and this call throws.
        baseBackground.initialise(baseBackgroundFollowTarget);
    }

    void buildLayout()
    {
        if (basePreview != null)
        {
            Destroy(basePreview.gameObject);
        }

        basePreview = Instantiate(Singleton<UserProgressManager>.Instance.getBaseProgress().getCurrentBaseLayout().getCurrentLayoutPreviewPrefab(), basePreviewContainer).GetComponent<BaseLayoutPreviewController>();
        basePreview.initialiseEditing();
    }

    void showBasepointLimit()
    {
        // For example, 320 points deployed on a layout with capacity 500 shows "320/500".
        basePointsLimit.text = getBasePointsDeployed() + "/" + Singleton<UserProgressManager>.Instance.getBaseProgress().getCurrentBaseLayout().getCapacity();
    }

    public int getBasePointsDeployed()
    {
        int basePointsDeployed = 0;
        // Empty slots (null content) add nothing, and each filled slot adds its unit's base
        // capacity. For example, contents worth 120 and 200 give 320.
        foreach (BaseEditSlotController slot in basePreview.getSlots())
        {
            if (slot.getContent() != null)
            {
                basePointsDeployed += slot.getContent().getIUnitBaseCapacity();
            }
        }
        return basePointsDeployed;
    }

    public void showSlotDetail(int slotId, bool equipment)
    {
        // The sidebar stays hidden until BaseSlotContentSelectionController raises
        // slotSelectionClosed, which clears "hide".
        sidebarAnimator.SetBool("hide", true);
        slotSelection.show(slotId, equipment);
    }

    public void showLayouts()
    {
        // The layout and skin flags are always set as a pair, so the animator never has both
        // panels open.
        sidebarAnimator.SetBool("inLayouts", true);
        sidebarAnimator.SetBool("inSkins", false);
        layoutSelection.show();
    }

    public void hideLayouts()
    {
        // The flag is cleared only when the controller reports that it really hid. Otherwise the
        // animator keeps the panel open.
        if (layoutSelection.hide())
        {
            sidebarAnimator.SetBool("inLayouts", false);
        }
    }

    public void showSkins()
    {
        sidebarAnimator.SetBool("inSkins", true);
        sidebarAnimator.SetBool("inLayouts", false);
        skinSelection.show();
    }

    public void hideSkins()
    {
        if(skinSelection.hide())
        {
            sidebarAnimator.SetBool("inSkins", false);
        }
    }

    public void showLowFundsDialog(bool coinsOrDna)
    {
        lowFunds.show(coinsOrDna);
    }

    public void scrollTo(float percentage = 1)
    {
        // StopAllCoroutines stops every coroutine started on this component, not just an earlier
        // scroll, so at most one scrollContent runs. A stopped scroll never raises baseOpened.
        stopScrolling();

        StartCoroutine(scrollContent(percentage));
    }

    IEnumerator scrollContent(float percentage)
    {
        // WaitForSeconds counts scaled time, so this wait does not finish while the time scale is
        // zero.
        yield return new WaitForSeconds(0.1f);

        // This is the screen width in a 720-unit-high reference space. Both 1920x1080 and 1280x720
        // give 1280.
        float screenWidth = 720.0f * Screen.width / Screen.height;

        // The target is the negated span between the right and left offsets, scaled by percentage,
        // plus one screen width. For example, offsetMin.x 0, offsetMax.x 2000, percentage 1 and
        // width 1280 give -720.
        float desiredPositon = -content.offsetMax.x + content.offsetMin.x;
        desiredPositon *= percentage;
        desiredPositon += screenWidth;

        Debug.Log("Started scrolling to " + desiredPositon);

        float maxSpeed = 600.0f;
        float currentSpeed = 0;
        float sign = 1;

        // A sign of 1 moves the content left (x decreasing) and -1 moves it right, toward the
        // target.
        if (content.anchoredPosition.x < desiredPositon)
        {
            sign = -1;
        }

        const float SMOOTHING_FACTOR = 50;

        // The loop ends once x reaches or passes the target. The last step is not clamped, so it
        // can overshoot by up to one step.
        while ((sign > 0 && content.anchoredPosition.x > desiredPositon) || (sign < 0 && content.anchoredPosition.x < desiredPositon))
        {
            float lastPosition = content.anchoredPosition.x;
            yield return null;

            // lastPosition is taken after this coroutine's own move, so an increase seen after the
            // yield came from something else, such as the user dragging the ScrollRect. Decreases
            // are not detected.
            if (lastPosition < content.anchoredPosition.x)
            {
                break; //Needed for cases where the player flicks fast when controlling the scrollview
            }

            // Speed is measured in units per frame and grows by 50 per second of unscaled time.
            // That is about 0.83 after one frame at 60 fps, and it reaches the 600 cap after 12
            // seconds.
            currentSpeed += Time.unscaledDeltaTime * SMOOTHING_FACTOR;

            if(currentSpeed > maxSpeed)
            {
                currentSpeed = maxSpeed;
            }

            content.anchoredPosition = new Vector2(content.anchoredPosition.x - (currentSpeed * sign), content.anchoredPosition.y);
        }

        Debug.Log("Finished scrolling");

        // This is raised both when the target is reached and when the scroll breaks off on a
        // detected move.
        Singleton<GlobalCallbacksManager>.Instance.baseOpened();
    }

    protected override void Update()
    {
        base.Update();

        checkSideBarState();
    }

    void checkSideBarState()
    {
        if (showingSidebar)
        {
            float minDistance = 50;

            if (Mathf.Abs(content.anchoredPosition.x - showingSidebarPosition) > minDistance) {
                showingSidebar = false;
            }

            if (sideBarIn)  {
                sideBarIn = !sideBarIn;
                sidebarAnimator.SetBool("in", sideBarIn);
            }
        }
        else
        {
            // Keeps sideBarIn equal to whether x is at or below -25. At x 0 a sidebar that is in
            // gets toggled out; at x -100 a sidebar that is out gets toggled in.
            if ((content.anchoredPosition.x > -25) == sideBarIn)
            {
                sideBarIn = !sideBarIn;
                sidebarAnimator.SetBool("in", sideBarIn);
            }
        }
    }

    /// <summary>
    /// Hack: When sidebar's an animation should be shown, but content is being deployed to the field, the animation gets interrupted.
    /// This should solve it always.
    /// </summary>
    public void showSidebar()
    {
        showingSidebar = true;
        // Records the reference point for the 50-unit distance check in checkSideBarState.
        showingSidebarPosition = content.anchoredPosition.x;
    }

    public void stopScrolling()
    {
        StopAllCoroutines();
    }

    internal void disableScrolling(bool disable = true)
    {
        // Passing true turns off the ScrollRect so the content cannot be dragged, and passing
        // false turns it back on.
        baseScroll.enabled = !disable;
    }
}

/// <summary>
/// Holds a fixed set of named sound-effect paths, one static instance per effect. getFileName
/// resolves each one to a Resources path under audio/sfx/. The protected constructor limits new
/// instances to this class and its subclasses, so callers pass these constants to
/// mSfxManager.playClip, which loads the clip by that path. Paths are relative to a Resources
/// folder and have no file extension; for example, BUTTON_CLICK resolves to "audio/sfx/ui/click".
/// </summary>
public class mSfxClip
{
    /// <summary>
    /// Most effects sit under ui/, while some, such as LEVEL_COMPLETED and COINS_DROP, sit directly
    /// in the sfx directory.
    /// </summary>
    public static readonly mSfxClip BUTTON_CLICK = new mSfxClip("ui/click");
    public static readonly mSfxClip CONNECTED = new mSfxClip("ui/connected");
    public static readonly mSfxClip READY = new mSfxClip("ui/ready");
    public static readonly mSfxClip INVITATION = new mSfxClip("ui/invitation");
    public static readonly mSfxClip LEVEL_COMPLETED = new mSfxClip("levelcompleted");
    public static readonly mSfxClip QUEST_COMPLETED = new mSfxClip("ui/questcompleted");
    public static readonly mSfxClip COINS_DROP = new mSfxClip("coindrop");
    public static readonly mSfxClip ERROR = new mSfxClip("ui/error");
    public static readonly mSfxClip BEEP = new mSfxClip("beep");
    public static readonly mSfxClip TICK = new mSfxClip("ui/tick");
    public static readonly mSfxClip SQUEEK = new mSfxClip("squeek");
    public static readonly mSfxClip UPGRADE1 = new mSfxClip("ui/upgrade1");
    public static readonly mSfxClip UPGRADE2 = new mSfxClip("ui/upgrade2");
    public static readonly mSfxClip DEPLOY_EQ1 = new mSfxClip("ui/deployEq1");
    /// <summary>
    /// This path goes into a voices subfolder instead of ui/.
    /// </summary>
    public static readonly mSfxClip BOSS_DEATH = new mSfxClip("voices/dalvorix-boss/dalvorix-boss-death");
    public static readonly mSfxClip CAPSULE_OPEN = new mSfxClip("capsuleOpen");
    public static readonly mSfxClip CARDTAP = new mSfxClip("ui/cardtap");
    public static readonly mSfxClip LOOT = new mSfxClip("ui/loot");
    public static readonly mSfxClip GLASSCRACK = new mSfxClip("ui/openingglass1");
    public static readonly mSfxClip CAPSULESECONDOPEN = new mSfxClip("ui/openingboth2");
    public static readonly mSfxClip CAPSULE_LOCKED_SECONDOPEN = new mSfxClip("ui/openinglock2");
    public static readonly mSfxClip DISMISS = new mSfxClip("ui/dismiss");
    public static readonly mSfxClip SUMMARY = new mSfxClip("ui/summary");
    public static readonly mSfxClip ENERGY_WOOSH = new mSfxClip("ui/energyWoosh1");
    public static readonly mSfxClip ENERGY_WOOSH2 = new mSfxClip("ui/energyWoosh2");
    public static readonly mSfxClip GLASSCRACK2 = new mSfxClip("ui/openingglass2");
    public static readonly mSfxClip UNIT_UNLOCK1 = new mSfxClip("ui/unlockUnit");
    public static readonly mSfxClip UNIT_UNLOCK2 = new mSfxClip("ui/unlock2");

    /// <summary>
    /// The prefix is added in getFileName, so filename holds only the part below it.
    /// </summary>
    private const string SFX_DIRECTORY = "audio/sfx/";

    /// <summary>
    /// Protected, so subclasses can read the stored relative path.
    /// </summary>
    protected string filename;

    protected mSfxClip(string filename)
    {
        this.filename = filename;
    }

    public string getFileName()
    {
        return SFX_DIRECTORY + filename;
    }
}

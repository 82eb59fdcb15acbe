/*
 * Defines the fixed set of storage key names the game keeps values under, as public static
 * instances. A key either stands alone or carries a numeric suffix from a declared set of allowed
 * suffixes. A suffixed key must pass through setSuffix, which returns a new instance with the
 * suffix fixed, before getKey yields a usable name. getAllStringKeys uses reflection over the
 * public static fields to gather every stored name each key can produce, in a prefixed form and in
 * the hashed form built by PersistedValue.keyHash.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class PersistedKey
{
    /// <summary>
    /// Filled on first use by getAllKeys; being private, it is itself skipped by the reflection
    /// over public static fields.
    /// </summary>
    private static List<PersistedKey> allKeys = null;

    /// <summary>
    /// Suffixed keys list their allowed suffixes: here 0 to 9, which gives ten distinct stored
    /// names.
    /// </summary>
    public static readonly PersistedKey BASE_SLOT_CONTENT = new PersistedKey("bsk2ont", Enumerable.Range(0, 10));

    /// <summary>
    /// Two ranges, 0 to 99 and 200 to 299; a suffix such as 150 falls between them, and setSuffix
    /// rejects it.
    /// </summary>
    public static readonly PersistedKey UNIT_LEVEL = new PersistedKey("jntl", Enumerable.Concat(Enumerable.Range(0, 100), Enumerable.Range(200, 100)));

    public static readonly PersistedKey UNIT_CARDS = new PersistedKey("ljntc", Enumerable.Concat(Enumerable.Range(0, 100), Enumerable.Range(200, 100)));

    public static readonly PersistedKey LEVEL_STARS = new PersistedKey("AKSTR", Enumerable.Range(0, 50));

	public static readonly PersistedKey LEVEL_CLONES_RECORD = new PersistedKey("AKSTRE", Enumerable.Range(0, 50));

	public static readonly PersistedKey LEVEL_TIME_RECORD = new PersistedKey("ASTR", Enumerable.Range(0, 50));

	public static readonly PersistedKey QUEST_PROGRESS = new PersistedKey("karentkvestprogr", Enumerable.Range(0, 3));

	public static readonly PersistedKey QUEST_TRACKING = new PersistedKey("kvsttrck", Enumerable.Range(0, 3));

	public static readonly PersistedKey CURRENT_QUEST = new PersistedKey("kva2st", Enumerable.Range(0, 3));

	public static readonly PersistedKey UNIT_DROP_ORDER_PROGRESS = new PersistedKey("drdo4rd", Enumerable.Range(0, 5));

    /// <summary>
    /// No suffix list: this key is used as it stands, and setSuffix on it throws.
    /// </summary>
    public static readonly PersistedKey COINS = new PersistedKey("prachyvole");

    public static readonly PersistedKey DNA = new PersistedKey("druhamena");

    public static readonly PersistedKey SKIRMISH_WINS = new PersistedKey("SKIRMISHWINS");

    public static readonly PersistedKey SKIRMISH_RATING = new PersistedKey("skrmra227");

    public static readonly PersistedKey SKIRMISH_RATING_SYNCED = new PersistedKey("isrtingsyncd");

    public static readonly PersistedKey TIME_PLAYED = new PersistedKey("timePlayed");

    public static readonly PersistedKey BASE_LAYOUT_SELECTED = new PersistedKey("bslaiy4wt");

    public static readonly PersistedKey BASE_SKIN_SELECTED = new PersistedKey("bsskn4wt");

    public static readonly PersistedKey TUTORIAL_STAGE = new PersistedKey("TutorialStage");

	public static readonly PersistedKey BASE_LAYOUT_UNLOCKED = new PersistedKey("vbsliytunlkd", Enumerable.Range(0, 50));

	public static readonly PersistedKey BASE_SKIN_UNLOCKED = new PersistedKey("vbssknunlcd", Enumerable.Range(0, 30));

	public static readonly PersistedKey DAILY_OFFER_ROTATION = new PersistedKey("p12f1");

	public static readonly PersistedKey CURRENT_SPECIAL_OFFFER = new PersistedKey("crt678ofr");

	public static readonly PersistedKey BEST_SPECIAL_OFFFER_SEEN = new PersistedKey("bst678ofr");

    public static readonly PersistedKey PRE_UPDATE_TUTORIAL_VERSION = new PersistedKey("tutorialVersion");

	public static readonly PersistedKey SHARED_FACEBOOK = new PersistedKey("uzserlfb");

	public static readonly PersistedKey SANDBOX_UNLOCKED = new PersistedKey("sandboksik");

	public static readonly PersistedKey SANDBOX_KILLS = new PersistedKey("klnkld");

	public static readonly PersistedKey SANDBOX_CLONES = new PersistedKey("sndkln");

	public static readonly PersistedKey CURRENT_QUEST_INDEX = new PersistedKey("karentkvestik");

	public static readonly PersistedKey STORED_CAPSULE1 = new PersistedKey("strdc1ps1");

	public static readonly PersistedKey STORED_CAPSULE2 = new PersistedKey("strdc1ps2");

	public static readonly PersistedKey STORED_CAPSULE3 = new PersistedKey("strdc3ps3");

	public static readonly PersistedKey UNLOCKING_SLOT = new PersistedKey("opnSlt1D");

	public static readonly PersistedKey SAVED_BLU_COINS = new PersistedKey("sv3dm");

	public static readonly PersistedKey OPENING_CAPSULE_CRASHED = new PersistedKey("cpsl7crsj");

	public static readonly PersistedKey GAME_START_COUNT = new PersistedKey("setup25Count");

	public static readonly PersistedKey IAP_SPENT = new PersistedKey("ip2spnt");

	public static readonly PersistedKey ACHIEVED_100RAT = new PersistedKey("acvd100r");
	public static readonly PersistedKey ACHIEVED_300RAT = new PersistedKey("acvd300r");
	public static readonly PersistedKey ACHIEVED_500RAT = new PersistedKey("acvd500r");
	public static readonly PersistedKey ACHIEVED_750RAT = new PersistedKey("acvd750r");
	public static readonly PersistedKey ACHIEVED_1000RAT = new PersistedKey("acvd1000r");
	public static readonly PersistedKey ACHIEVED_1500RAT = new PersistedKey("acvd1500r");

	public static readonly PersistedKey REFERRED_COUNT = new PersistedKey("rfrredcnt");

	public static readonly PersistedKey AWAITING_REFERRAL = new PersistedKey("rfrred");

	public static readonly PersistedKey REFERRAL_TIMES_STARTED = new PersistedKey("rfrrts");

    private readonly string key;
    /// <summary>
    /// True when the key needs a number appended; both suffix constructors set it.
    /// </summary>
    private readonly bool hasSuffix;
    /// <summary>
    /// True only on instances made by setSuffix, where suffix holds the chosen number and
    /// possibleSuffixes stays null.
    /// </summary>
    private readonly bool assignedSuffix;
    private readonly int suffix;
    /// <summary>
    /// Held as a lazy sequence, so Contains and Count enumerate it on every call.
    /// </summary>
    private readonly IEnumerable<int> possibleSuffixes;

    private PersistedKey(string key)
    {
        this.key = key;
        this.possibleSuffixes = null;
        this.hasSuffix = false;
        this.assignedSuffix = false;
    }

    private PersistedKey(string key, IEnumerable<int> possibleSuffixes)
    {
        this.key = key;
        this.possibleSuffixes = possibleSuffixes;
        this.hasSuffix = true;
        this.assignedSuffix = false;
    }

    /// <summary>
    /// Called from setSuffix after the suffix has been checked against the allowed set.
    /// </summary>
    private PersistedKey(string key, int suffix)
    {
        this.key = key;
        this.suffix = suffix;
        this.hasSuffix = true;
        this.assignedSuffix = true;
    }

    /// <summary>
    /// Reads every public static field once and caches the list; instances made by setSuffix are
    /// not fields, so they never appear here.
    /// </summary>
    private static List<PersistedKey> getAllKeys()
    {
        if (allKeys == null)
        {
            allKeys = new List<PersistedKey>();
            var fields = typeof(PersistedKey).GetFields(BindingFlags.Static | BindingFlags.Public);
            foreach (var field in fields)
            {
                allKeys.Add(field.GetValue(null) as PersistedKey);
            }
        }
        return allKeys;
    }

    /// <summary>
    /// Flattens getPossibleKeys over all declared keys; BASE_SLOT_CONTENT alone contributes 20
    /// names, two for each suffix 0 to 9.
    /// </summary>
    public static List<string> getAllStringKeys()
    {
        var result = new List<string>();
        foreach (var persistedKey in getAllKeys())
        {
            result.AddRange(persistedKey.getPossibleKeys());
        }
        return result;
    }

    /// <summary>
    /// Returns a fresh instance rather than changing this one, so the shared static key stays
    /// reusable. Example: UNIT_LEVEL.setSuffix(205) yields an instance whose getKey returns
    /// jntl205, while setSuffix(150) throws because 150 is in neither range.
    /// </summary>
    public PersistedKey setSuffix(int suffix)
    {
        if (!hasSuffix)
        {
            throw new System.Exception("Shold not set suffix - " + key);
        }
        if (!possibleSuffixes.Contains(suffix))
        {
            throw new System.Exception("Invalid suffix - " + key + " - " + suffix);
        }
        return new PersistedKey(key, suffix);
    }

    /// <summary>
    /// Plain keys return their name, and suffixed ones append the number with no separator. Calling
    /// this on a declared suffixed field directly throws, because its suffix was never assigned.
    /// </summary>
    public string getKey()
    {
        if (!hasSuffix)
        {
            return key;
        }
        if (assignedSuffix)
        {
            return key + suffix;
        }
        throw new System.Exception("Suffix not set - " + key);
    }

    /// <summary>
    /// Lists every stored name the key can map to, in pairs: the name with a fixed prefix, then the
    /// decimal text of PersistedValue.keyHash for the same name.
    /// </summary>
    public string[] getPossibleKeys()
    {
        if (!hasSuffix)
        {
            return new string[] { "CXAAX" + key, PersistedValue.keyHash(key) + string.Empty };
        }
        else
        {
            // Two entries per suffix fill the array exactly; for LEVEL_STARS that is 50 suffixes
            // and 100 names.
            var result = new string[possibleSuffixes.Count() * 2];
            int i = 0;
            foreach (var suffix in possibleSuffixes)
            {
                // Each pair takes adjacent slots: 0 and 1 for the first suffix, 2 and 3 for the
                // next.
                result[i] = "CXAAX" + key + suffix;
                i++;
                result[i] = PersistedValue.keyHash(key + suffix) + string.Empty;
                i++;
            }
            return result;
        }
    }
}

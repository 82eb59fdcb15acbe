/*
 * Stores an int in PlayerPrefs with a check value kept beside it. getValue returns the default
 * when the value is missing or does not match its check. The check is the hash of the key followed
 * by the value.
 */
using UnityEngine;

public class PersistedValue
{
    private const string KEY_PREFIX = "CXAAX";

    private readonly string valueName;
    // The check of the value is kept under the hashed name, as PersistedKey.getPossibleKeys lists it.
    private readonly string checkName;
    private readonly string key;
    private readonly int defaultValue;

    public PersistedValue(PersistedKey key, int defaultValue)
    {
        this.key = key.getKey();
        this.valueName = KEY_PREFIX + this.key;
        this.checkName = keyHash(this.key) + string.Empty;
        this.defaultValue = defaultValue;
    }

    public int getValue()
    {
        if (!PlayerPrefs.HasKey(valueName))
        {
            return defaultValue;
        }
        int value = PlayerPrefs.GetInt(valueName);
        // A missing check key reads as 0, so a value written without setValue returns the default
        // unless its check happens to equal 0.
        if (PlayerPrefs.GetInt(checkName) != check(value))
        {
            return defaultValue;
        }
        return value;
    }

    public void setValue(int value)
    {
        PlayerPrefs.SetInt(valueName, value);
        PlayerPrefs.SetInt(checkName, check(value));
    }

    public bool getBool()
    {
        return getValue() != 0;
    }

    public void setBool(bool value)
    {
        setValue(value ? 1 : 0);
    }

    private int check(int value)
    {
        // For key K and value 5, this hashes the string K5.
        return keyHash(key + value);
    }

    public static int keyHash(string key)
    {
        return PersistedProString.stringHash(key);
    }
}

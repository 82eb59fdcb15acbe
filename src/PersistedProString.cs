/*
 * Stores a string in PlayerPrefs next to an integer hash of it under a second prefixed key. On
 * read it returns null if the value is absent or its stored hash no longer matches.
 */
using UnityEngine;

public class PersistedProString
{
    private const string KEY_PREFIX = "RETEZECPRODEBILY";

    private const string HASH_PREFIX = "networkStatus894jlpng";

    private string key;

    public PersistedProString(string key)
    {
        this.key = key;
    }

    public string getValue()
    {
        if (!PlayerPrefs.HasKey(KEY_PREFIX + key))
        {
            return null;
        }
        string value = PlayerPrefs.GetString(KEY_PREFIX + key);
        if (PlayerPrefs.GetInt(HASH_PREFIX + key) != stringHash(value))
        {
            return null;
        }
        return value;
    }

    public void setValue(string value)
    {
        PlayerPrefs.SetString(KEY_PREFIX + key, value);
        PlayerPrefs.SetInt(HASH_PREFIX + key, stringHash(value));
    }

    /// <summary>
    /// Starts at 113, then for each character adds its code and multiplies by 13, wrapping on int
    /// overflow; for "A" (65) this is (113 + 65) * 13 = 2314, and null gives 0.
    /// </summary>
    internal static int stringHash(string seed)
    {
        if (seed == null)
        {
            return 0;
        }

        int hash = 113;
        for (int i = 0; i < seed.Length; ++i)
        {
            hash += seed[i];
            hash *= 13;
        }
        return hash;
    }
}

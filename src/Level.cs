/*
 * Serialized pairing of level settings with the stars required.
 */
using System;

[Serializable]
public class Level
{
    public LevelSettings level;
    public int starsRequired;
}

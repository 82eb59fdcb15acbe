/*
 * Serialized pairing of a quest with its skipChance integer.
 */
using System;

[Serializable]
public class QuestStruct
{
    public Quest quest;
    public int skipChance;
}

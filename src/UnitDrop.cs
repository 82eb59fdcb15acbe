/*
 * Serialized list of unit types paired with a skipChance integer.
 */
using System;

[Serializable]
public class UnitDrop
{
    public int skipChance;
    public UnitType[] units;
}

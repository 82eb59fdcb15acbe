/*
 * Serializable holder whose getter returns the array itself, not a copy.
 */
using System;

[Serializable]
public class ProIntArray
{
    public int[] values;

    public ProIntArray(int[] values)
    {
        this.values = values;
    }

    public int[] getValue()
    {
        return values;
    }
}

/*
 * Serializable int holder; its getter and setter just read and write the public field.
 */
using System;

[Serializable]
public class ProInt
{
    public int value;

    public ProInt(int value)
    {
        this.value = value;
    }

    public int getValue()
    {
        return value;
    }

    public void setValue(int value)
    {
        this.value = value;
    }
}

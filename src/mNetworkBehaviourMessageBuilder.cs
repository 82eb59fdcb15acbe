/*
 * Builds outgoing behaviour messages into one shared byte list. getBuilder clears the list and
 * writes the 2-byte identity and 1-byte category. Chained add methods then append values in the
 * order the reader must read them back. Because there is a single shared builder, each message
 * must be sent before the next getBuilder call.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class mNetworkBehaviourMessageBuilder
{
  private static mNetworkBehaviourMessageBuilder instance;
  List<byte> messageData = new List<byte>(1024);
  private mNetworkBehaviourMessageBuilder()
  {}

  public static mNetworkBehaviourMessageBuilder getBuilder(ushort networkIdentity, byte category)
  {
    if (instance == null)
      instance = new mNetworkBehaviourMessageBuilder();
    instance.createData(networkIdentity, category);
    return instance;
  }
  public static mNetworkBehaviourMessageBuilder getBuilder(ushort networkIdentity, char category)
  {
    if (instance == null)
      instance = new mNetworkBehaviourMessageBuilder();
    instance.createData(networkIdentity, category);
    return instance;
  }
  void createData(ushort networkIdentity, byte category)
  {
    messageData.Clear();
    messageData.AddRange(BitConverter.GetBytes(networkIdentity));
    messageData.Add(category);
  }
  void createData(ushort networkIdentity, char category)
  {
    messageData.Clear();
    messageData.AddRange(BitConverter.GetBytes(networkIdentity));
    // A char category keeps only its low byte.
    messageData.Add((byte)category);
  }

  public List<byte> getMessageData()
  {
    // Returns the live list, not a copy; callers copy it with ToArray before it is reused.
    return messageData;
  }

  public mNetworkBehaviourMessageBuilder addInts(params int[] numbers)
  {
    foreach (int number in numbers)
    {
      messageData.AddRange(BitConverter.GetBytes(number));
    }
    return this;
  }

  public mNetworkBehaviourMessageBuilder addFloats(params float[] floats)
  {
    foreach (float floatNumber in floats)
    {
      messageData.AddRange(BitConverter.GetBytes(floatNumber));
    }
    return this;
  }

  public mNetworkBehaviourMessageBuilder addStrings(params string[] strings)
  {
    foreach (string str in strings)
    {
      // Each string is written as an int32 byte count followed by its UTF-16 bytes. For example,
      // "ab" writes 4 and then 4 bytes.
      messageData.AddRange(BitConverter.GetBytes(getBytesFromStr(str).Length));
      messageData.AddRange(getBytesFromStr(str));
    }
    return this;
  }

  public mNetworkBehaviourMessageBuilder addShorts(params short[] shorts)
  {
    foreach (short shortNumber in shorts)
    {
      messageData.AddRange(BitConverter.GetBytes(shortNumber));
    }
    return this;
  }

  public mNetworkBehaviourMessageBuilder addUShorts(params ushort[] shorts)
  {
    foreach (ushort shortNumber in shorts)
    {
      messageData.AddRange(BitConverter.GetBytes(shortNumber));
    }
    return this;
  }
  public mNetworkBehaviourMessageBuilder addBooleans(params Boolean[] booleans)
  {
    foreach (Boolean booleanVar in booleans)
    {
      // Each boolean takes one byte, 'Y' or 'N', matching getNextBoolean.
      messageData.Add(booleanVar?(byte)'Y':(byte)'N');
    }
    return this;
  }

  static byte[] getBytesFromStr(string str)
  {
    byte[] bytes = new byte[str.Length * 2];
    // Copies the chars' raw memory, two bytes per char in machine order.
    Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
    return bytes;
  }

  public static byte IntPow(byte a, byte b)
  {
    byte result = 1;
    // Byte arithmetic wraps silently. For example, IntPow(2,3) is 8, but IntPow(2,8) is 0.
    for (byte i = 0; i < b; i++)
    {
      result *= a;
    }
    return result;
  }
}

/*
 * Reads one behaviour message: a 2-byte receiver identity, a 1-byte category, then payload values
 * read in order by the getNext methods, each advancing a shared read position. Instances come from
 * a pool of 1023 reused in a ring, so a message is overwritten 1023 createMessage calls later and
 * must not be kept. The data array is held, not copied.
 */
using System;
using System.Collections.Generic;


public sealed class mNetworkBehaviourMessage 
{
  ushort destinationNetworkIdentity;
  char categoryChar;

  public byte Category
  {
    get;
    private set;
  }
    
  int readPosition;
  byte[] data;

  Boolean reliable;
  private mNetworkBehaviourMessage() 
  { }

  private static void constructMessage(mNetworkBehaviourMessage message, byte[] data, Boolean reliable, ushort offset)
  {
    message.changeData(data, offset);
    // The identity and values use BitConverter's machine byte order, matching the builder.
    message.destinationNetworkIdentity = BitConverter.ToUInt16(data, message.readPosition);
    message.readPosition += 2;
    message.Category = data[message.readPosition];
    message.categoryChar = (char)(message.Category);
    message.readPosition += 1;
    message.reliable = reliable;
  }

  public Boolean isReliable()
  {
    return reliable;
  }

  private void changeData(byte[] data, ushort offset)
  {
    this.data = data;
    this.readPosition = offset;
  }
  
  #region static methods
  private static string getStrFromBytes(byte[] bytes, int offset, int length)
  {
    // The length is in bytes, two per UTF-16 char. For example, 10 bytes give 5 chars.
    char[] chars = new char[length / 2];
    Buffer.BlockCopy(bytes, offset, chars, 0, length);
    return new string(chars);
  }
  #endregion

  #region instance methods
  public ushort getReceiverNetworkIdentity()
  {
    return destinationNetworkIdentity;
  }

  public char getCategory()
  {
    return categoryChar;
  }

  public Boolean getNextBoolean()
  {
    readPosition += 1;
    // Only the byte 'Y' reads as true; any other byte reads as false.
    return ((char)(data[readPosition-1])).Equals('Y');
  }
  #endregion

  /// <summary>
  /// Tests one bit. Taking the value modulo 2^(position+1) drops the higher bits, and subtracting
  /// the remainder modulo 2^position clears the lower ones. For example, 6 at position 1 leaves 2,
  /// which is true, and at position 0 leaves 0, which is false.
  /// </summary>
  private Boolean getBytePositionValue(byte data, byte position)
  {
    // Position 7 skips this step because 2^8 wraps to 0 in a byte and the modulo would divide by
    // zero.
    if (position < 7)
    {
      data = (byte)(data % mNetworkBehaviourMessageBuilder.IntPow(2, (byte)(position + 1)));
    }
    if (position > 0)
    {
      data = (byte)(data - data % (mNetworkBehaviourMessageBuilder.IntPow(2, position)));
    }
    if (data == 0)
      return false;
    return true;
  }


  public float getNextFloat()
  {
    readPosition += 4;
    return BitConverter.ToSingle(data, readPosition - 4);
  }

  public short getNextShort()
  {
    readPosition += 2;
    return BitConverter.ToInt16(data, readPosition - 2);
  }

  public ushort getNextUShort()
  {
    readPosition += 2;
    return BitConverter.ToUInt16(data, readPosition - 2);
  }

  public int getNextInt()
  {
    readPosition += 4;
    return BitConverter.ToInt32(data, readPosition - 4);
  }

  public string getNextString()
  {
    // The prefix is the int32 byte count written by addStrings.
    int len = BitConverter.ToInt32(data, readPosition);
    readPosition += 4;
    string result = getStrFromBytes(data, readPosition, len);
    readPosition += len;
    return result;
  }

  public static mNetworkBehaviourMessage createMessage(byte[] data, Boolean reliable, ushort offset)
  {
    mNetworkBehaviourMessage message;
    if (messagePool.Count < POOL_SIZE)
      message = addMessageToPool();
    else
    {
      // Once the pool is full the index wraps to 0, so the 1024th call reuses the first message.
      if (currentMessage < POOL_SIZE)
      {
        message = messagePool[currentMessage];
      }
      else
      {
        currentMessage = 0;
        message = messagePool[currentMessage];
      }
    }
    currentMessage++;
    constructMessage(message, data, reliable, offset);
    return message;
  }

  private static List<mNetworkBehaviourMessage> messagePool = new List<mNetworkBehaviourMessage>(); 
  private static mNetworkBehaviourMessage addMessageToPool()
  {
    mNetworkBehaviourMessage message = new mNetworkBehaviourMessage();
    messagePool.Add(message);
    return message;
  }

  private static int currentMessage;
  private const int POOL_SIZE = 1023;

  public override string ToString()
  {
    string str = string.Empty;
    // Lists only the unread bytes, as decimal numbers run together with no separators.
    for (int i = readPosition; i < data.Length; i++)
    {
      str += data[i].ToString();
    }
    return "destination "+destinationNetworkIdentity + ", category "+categoryChar + ", data " + str;
  }
}

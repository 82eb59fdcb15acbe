/*
 * Defines command objects that are sent whole between players. Each one is binary-serialized,
 * rebuilt on the other side and run with runMessage, which calls into the game controllers.
 * Deserialization goes through a binder that only binds types from this assembly and a small set
 * of basic framework and engine types, and rejects everything else with a SerializationException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


[System.Serializable]
public class RunnableMessageUnitSelected : mNetworkRunnableMessage
{
    int unitId;
    Boolean host;

    public RunnableMessageUnitSelected(int unitId, Boolean host)
    {
        this.unitId = unitId;
        this.host = host;
    }

    public override void runMessage()
    {
        // Passes whether the sender's host flag matches this machine's host role.
        MultiplayerGameController.GetInstance().OnUnitSelected(unitId, ConnectionController.getInstance().isHost() == host);
    }
}

[System.Serializable]
public class RunnableMessageUnitSpawn : mNetworkRunnableMessage
{
  int unitId;
  Boolean host;

  public RunnableMessageUnitSpawn(int unitId, Boolean host)
  {
    this.unitId = unitId;
    this.host = host;
  }

  public override void runMessage()
  {
    MultiplayerGameController.GetInstance().SpawnUnit(unitId, host);
  }
}

[System.Serializable]
public sealed class RunnableMessageUnitRecording : mNetworkRunnableMessage
{
  UnitMovementsRecord recording;
  bool fromHost;
  public RunnableMessageUnitRecording(UnitMovementsRecord recording, Boolean host)
  {
    UnityEngine.Debug.Log("Creating unit recording message host - "+host);
    this.recording = recording;
    fromHost = host;
  }

  public override void runMessage()
  {
    // The recording is stored before the game controller is told that the death is synced.
    MultiplayerCloningManager.instance.addRecording(recording, fromHost);
    MultiplayerGameController.GetInstance().OnPlayerDiedAndSynced(true);
  }
}

[System.Serializable]
public class RunnableMessageCloningStart : mNetworkRunnableMessage
{
  public override void runMessage()
  {
    MainGameController.instance.OnStartCloning();
  }
}



[System.Serializable]
public abstract class mNetworkRunnableMessage
{
  public static mNetworkRunnableMessage constructMessage(Byte[] data)
  {
    return (mNetworkRunnableMessage)ByteArrayToObject(data);
  }

  public static byte[] deconstructMessage(mNetworkRunnableMessage message)
  {
    return ObjectToByteArray(message);
  }

  static byte[] ObjectToByteArray(System.Object obj)
  {
    if (obj == null)
      throw new ArgumentException();
    BinaryFormatter bf = new BinaryFormatter();
    MemoryStream ms = new MemoryStream();
    bf.Serialize(ms, obj);
    return ms.ToArray();
  }

  static System.Object ByteArrayToObject(byte[] arrBytes)
  {
    MemoryStream memStream = new MemoryStream();
    BinaryFormatter binForm = new BinaryFormatter();
    binForm.Binder = new RunnableMessageBinder();
    memStream.Write(arrBytes, 0, arrBytes.Length);
    // Writing leaves the stream position at the end, so it must seek back to the start or
    // Deserialize would begin at the end of the stream.
    memStream.Seek(0, SeekOrigin.Begin);
    System.Object obj = binForm.Deserialize(memStream);

    return obj;
  }

  public abstract void runMessage();

  private sealed class RunnableMessageBinder : SerializationBinder
  {
    public override Type BindToType(string assemblyName, string typeName)
    {
      // Names are resolved as assembly-qualified types; unknown types come back null and are
      // rejected the same way as disallowed ones.
      Type type = Type.GetType(typeName + ", " + assemblyName);
      if (type == null || !isAllowed(type))
        throw new SerializationException("Type not allowed in runnable message: " + typeName);
      return type;
    }

    static bool isAllowed(Type type)
    {
      // Arrays are judged by their element type, recursively, so int[][] is allowed because int
      // is.
      if (type.IsArray)
        return isAllowed(type.GetElementType());

      if (type.IsGenericType)
      {
        Type definition = type.GetGenericTypeDefinition();
        bool ownType = definition.Assembly == typeof(mNetworkRunnableMessage).Assembly;
        // A generic type passes only when its definition comes from this assembly or from
        // System.Collections.Generic in the assembly holding List<>, and every type argument
        // passes too. For example, List<Vector3> is allowed.
        bool collectionType = definition.Assembly == typeof(List<>).Assembly && definition.Namespace == "System.Collections.Generic";
        if (!ownType && !collectionType)
          return false;
        foreach (Type argument in type.GetGenericArguments())
        {
          if (!isAllowed(argument))
            return false;
        }
        return true;
      }

      if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan))
        return true;

      // Value types from the Unity engine assembly that holds Vector3, such as Vector3 itself, are
      // allowed.
      if (type.IsValueType && type.Assembly == typeof(UnityEngine.Vector3).Assembly)
        return true;

      // Any other type is allowed only if it is declared in this code's own assembly.
      return type.Assembly == typeof(mNetworkRunnableMessage).Assembly;
    }
  }
}

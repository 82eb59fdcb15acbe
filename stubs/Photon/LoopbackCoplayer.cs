// Stand-in for the co-player's game at the other end of a Photon room (the loopback player). The loopback player
// is a copy of the player: it sends back the player's own data. Its game answers each event the player raises as
// the other side's game does. Its player picks the unit the player picks and gives no other input, so its unit
// stands and dies with the player's when the round runs out. In the stage where it hosts, its game sends what
// the host sends: both spawns after the cloning time, each clone's spawn at its recorded time, and the failed
// attack's result when both units are dead in the last round (it hosts the second stage: with the player's rating
// and the higher id, it leaves the first to the player). Both sides run the same game, so the messages are read and
// written with the game's own message types, found by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class LoopbackCoplayer
{
    // The game's event codes.
    const byte LATENCY = 0, RUNNABLE = 1, BEHAVIOUR = 2;
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static Action<byte, object, float> send;
    static bool playerHosts, secondStage, recorded;
    // The spawn times of the clone recordings of this stage, in the order the game stores them (host's, peer's).
    static readonly List<float> cloneSpawnTimes = new List<float>();

    /// <summary>A new room: send(code, content, delay in game seconds) delivers the co-player's events.</summary>
    internal static void Reset(bool hosts, Action<byte, object, float> sender)
    {
        playerHosts = hosts;
        secondStage = false;
        send = sender;
        cloneSpawnTimes.Clear();
    }

    internal static void Answer(byte code, object content)
    {
        var data = content as byte[];
        if (data == null)
        {
            return;
        }
        if (code == LATENCY)
        {
            // The peer answers the host's latency ping with an empty message; the host answers nothing.
            if (playerHosts && data.Length > 0)
            {
                send(LATENCY, new byte[0], 0);
            }
        }
        else if (code == RUNNABLE)
        {
            runnable(data);
        }
        else if (code == BEHAVIOUR)
        {
            behaviour(data);
        }
    }

    static void runnable(byte[] data)
    {
        object message = Game("mNetworkRunnableMessage").GetMethod("constructMessage").Invoke(null, new object[] { data });
        switch (message.GetType().Name)
        {
            case "mSetCoplayerRunnableMessage":
                send(RUNNABLE, data, 0);
                break;
            case "SceneLoadedRunnableMessage":
                send(RUNNABLE, encode(otherSide(message, "host")), 0);
                break;
            case "RunnableMessageUnitSelected":
                send(RUNNABLE, encode(otherSide(message, "host")), 0);
                if (!playerHosts)
                {
                    startCloning((int)message.GetType().GetField("unitId", All).GetValue(message));
                }
                break;
            case "RunnableMessageUnitRecording":
                // Its unit made the player's moves and died with it, from the other side. Getting the player's
                // recording, its game reports the player's side ready.
                recorded = true;
                bool fromHost = (bool)message.GetType().GetField("fromHost", All).GetValue(message);
                object recording = message.GetType().GetField("recording", All).GetValue(message);
                float spawnTime = (float)recording.GetType().GetMethod("getSpawnTime").Invoke(recording, null);
                recording.GetType().GetProperty("Host").SetValue(recording, !fromHost);
                send(RUNNABLE, encode(otherSide(message, "fromHost")), 0);
                send(BEHAVIOUR, behaviourMessage("MultiplayerGameController", fromHost ? "HostReady" : "PeerReady"), 0);
                cloneSpawnTimes.Add(spawnTime);
                cloneSpawnTimes.Add(spawnTime);
                break;
        }
    }

    /// <summary>Sides swap between the stages; the clone recordings start again.</summary>
    static object otherSide(object message, string hostField)
    {
        var field = message.GetType().GetField(hostField, All);
        bool host = (bool)field.GetValue(message);
        if (host != playerHosts)
        {
            playerHosts = host;
            secondStage = true;
            cloneSpawnTimes.Clear();
        }
        field.SetValue(message, !host);
        return message;
    }

    /// <summary>
    /// Its game hosts: with both picks known it clones, spawning both units after the spawn machine's cloning
    /// time (1 s plus the clone count to the power 0.7, then 0.1 s), and each recorded clone at its spawn time.
    /// </summary>
    static void startCloning(int unitId)
    {
        int clones = cloneSpawnTimes.Count;
        float cloning = 1 + (float)Math.Pow(clones, 0.7) + 0.1f;
        var spawn = Game("RunnableMessageUnitSpawn");
        send(RUNNABLE, encode(Activator.CreateInstance(spawn, unitId, true)), cloning);
        send(RUNNABLE, encode(Activator.CreateInstance(spawn, unitId, false)), cloning);
        for (short i = 0; i < clones; i++)
        {
            send(BEHAVIOUR, behaviourMessage("MultiplayerCloningManager", "SpawnClone", BitConverter.GetBytes(i)), cloneSpawnTimes[i]);
        }
    }

    static void behaviour(byte[] data)
    {
        // A death report carries no values.
        var receiver = data.Length == 3 ? behaviours().FirstOrDefault(b => identity(b) == BitConverter.ToUInt16(data, 0)) : null;
        if (receiver == null || !isA(receiver.GetType(), "MultiplayerGameController") || data[2] != category(receiver.GetType(), "PlayerDied"))
        {
            return;
        }
        // Its unit dies with the player's. The player's game sends its recording with the death unless the round
        // is its last; in the last round of the stage it hosts, its game ends the failed attack.
        send(BEHAVIOUR, data, 0);
        recorded = false;
        Headless.Post(() =>
        {
            if (!recorded && !playerHosts && secondStage)
            {
                send(BEHAVIOUR, behaviourMessage("MultiplayerGameController", "MatchEnded", new[] { (byte)'N' }), 0);
            }
        });
    }

    /// <summary>The game's behaviour message: receiver identity, category, then the values (a boolean as 'Y' or 'N').</summary>
    static byte[] behaviourMessage(string receiverType, string name, byte[] values = null)
    {
        var receiver = behaviours().Where(b => isA(b.GetType(), receiverType) && identity(b) > 0).OrderBy(identity).First();
        return BitConverter.GetBytes((ushort)identity(receiver)).Concat(new[] { category(receiver.GetType(), name) }).Concat(values ?? new byte[0]).ToArray();
    }

    static IEnumerable<MonoBehaviour> behaviours()
    {
        return Headless.behaviours.Where(b => !b.destroyed && b.GetType().GetMethod("getNetworkIdentity") != null).ToList();
    }

    static int identity(MonoBehaviour b)
    {
        return (int)b.GetType().GetMethod("getNetworkIdentity").Invoke(b, null);
    }

    static bool isA(Type type, string name)
    {
        return type != null && (type.Name == name || isA(type.BaseType, name));
    }

    static byte category(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
        {
            var kinds = type.GetNestedType("NetworkMessageType", BindingFlags.Public | BindingFlags.NonPublic);
            if (kinds != null && Enum.IsDefined(kinds, name))
            {
                return Convert.ToByte(Enum.Parse(kinds, name));
            }
        }
        throw new ArgumentException(name);
    }

    static byte[] encode(object message)
    {
        return (byte[])Game("mNetworkRunnableMessage").GetMethod("deconstructMessage").Invoke(null, new[] { message });
    }

    static Type Game(string name)
    {
        return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).First(t => t != null);
    }
}

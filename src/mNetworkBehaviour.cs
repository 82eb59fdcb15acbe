/*
 * Base for components that exchange messages with their counterpart on the other player's machine.
 * Each instance registers under a ushort network identity in a static sorted registry. Outgoing
 * messages carry that identity and are sent as event code 2; incoming ones are looked up by it and
 * handed to receiveNetworkMessage. In offline mode nothing registers and authority is always held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class mNetworkBehaviour : MonoBehaviour
{
  public static Boolean OFFLINE_MODE = true;
  public static Boolean SOLO_MODE = false;

  #region IDs
  [SerializeField]
  private ushort networkIdentity;

  protected virtual void Awake()
  {
    if (OFFLINE_MODE)
      return;

    // An ID of 0 means unassigned and takes count+1. For example, with 7 registered it becomes 8.
    if (networkIdentity == 0)
      networkIdentity = (ushort)(networkBehaviours.Count + 1);

    // A taken ID whose holder Unity reports as destroyed, and so null, is reused; only a live
    // holder forces a new ID.
    if (!networkBehaviours.ContainsKey(networkIdentity))
      networkBehaviours.Add(networkIdentity, this);
    else if (networkBehaviours[networkIdentity] == null)
      networkBehaviours[networkIdentity] = this;
    else
    {
      // A clash with a live behaviour moves this one to count+128 and then upward to the first
      // free ID. For example, with 5 registered it tries 133 first.
      networkIdentity = (ushort)(networkBehaviours.Count + 128);
      while (networkBehaviours.ContainsKey(networkIdentity))
        networkIdentity++;
      networkBehaviours.Add(networkIdentity, this);
    }
  }

  public void setNetworkIdentity(ushort ident)
  {
    networkIdentity = ident;
  }

  #endregion
  #region networking
  protected virtual void receiveNetworkMessage(mNetworkBehaviourMessage message)
  {
  }

  void sendNetworkBehavMessage(byte[] data, Boolean reliable)
  {
    if (OFFLINE_MODE || SOLO_MODE)
      return;
    // An unregistered behaviour, for example after disableNetworking, throws here instead of
    // sending.
    if (networkIdentity == 0)
      throw new System.Exception("Unlisted network behaviour cannot send messages");
    ConnectionController.getInstance().SendMessageToOtherPlayer(reliable, 2, data);
  }

  protected void disableNetworking()
  {
    Debug.Log(gameObject.name+" disabling behaviour " + networkIdentity+ ", instances - " + networkBehaviours.Count);

    if (networkIdentity == 0)
      return;
    networkBehaviours.Remove(networkIdentity);
    networkIdentity = 0;
    Debug.Log(gameObject.name+" disabled behaviour" + ", instances - " + networkBehaviours.Count);
  }

  private static mNetworkBehaviour findBehaviour(ushort networkIdentity)
  {
    return networkBehaviours[networkIdentity];
  }

  public static void processNetworkBehaviourMessage(mNetworkBehaviourMessage message)
  {
    mNetworkBehaviour behaviour;
    // Unknown or destroyed receivers throw only for reliable messages; unreliable ones are
    // dropped.
    if (!networkBehaviours.TryGetValue(message.getReceiverNetworkIdentity(), out behaviour) || behaviour == null)
    {
      if (message.isReliable())
        throw new System.Exception("ELECU behavNotFound2 rel: "+ message.getReceiverNetworkIdentity());
      return;
    }
    findBehaviour(message.getReceiverNetworkIdentity()).receiveNetworkMessage(message);
  }


  #endregion

  #region authority
  private Boolean localAuthority;
  /// <summary>
  /// Host authority applies by default. setLocalAuthority hands authority to the local flag, so
  /// after that call a host has authority only if the flag is on.
  /// </summary>
  private Boolean hostAuthority = true;
  public void setLocalAuthority(Boolean on)
  {
    localAuthority = on;
    hostAuthority = false;
  }

  public Boolean hasAuthority()
  {
    if (SOLO_MODE)
      return true;
    if (OFFLINE_MODE)
      return true;
    if (localAuthority)
      return true;
    if (hostAuthority && ConnectionController.getInstance().isHost())
      return true;
    return false;
  }
  #endregion




  #region messages
  protected void sendNetworkBehaviourMessage(mNetworkBehaviourMessageBuilder builder, Boolean reliable, Boolean toAll)
  {
    sendNetworkBehavMessage(builder.getMessageData().ToArray(), reliable);
    // toAll also delivers the same bytes locally by parsing them again, so the sender runs its own
    // handler too.
    if (toAll)
      receiveNetworkMessage(mNetworkBehaviourMessage.createMessage(builder.getMessageData().ToArray(), reliable, 0));
  }

  /// <summary>
  /// The returned builder is shared, so each message must be sent before another builder is
  /// requested.
  /// </summary>
  protected mNetworkBehaviourMessageBuilder getBehaviourMessageBuilder(char category)
  {
    return mNetworkBehaviourMessageBuilder.getBuilder(networkIdentity, category);
  }

  protected mNetworkBehaviourMessageBuilder getBehaviourMessageBuilder(byte category)
  {
    return mNetworkBehaviourMessageBuilder.getBuilder(networkIdentity, category);
  }

  protected static void clearState()
  {
    // Replacing the registry drops all registrations, so IDs assigned afterwards start again from
    // 1.
    networkBehaviours = new SortedList<ushort, mNetworkBehaviour>(1024);
  }

  public int getNetworkIdentity()
  {
    return networkIdentity;
  }
  #endregion
  private static SortedList<ushort, mNetworkBehaviour> networkBehaviours = new SortedList<ushort, mNetworkBehaviour>(1024);
}

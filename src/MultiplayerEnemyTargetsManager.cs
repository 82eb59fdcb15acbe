/*
 * Keeps, for each side, the list of live targets that side may shoot. Player characters and clones
 * are registered under their owning side, and every registration rebuilds both lists from scratch,
 * putting one side's active characters and clones into the other side's list. The static instance
 * is set in Awake, so it exists only once this component has woken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerEnemyTargetsManager : MonoBehaviour
{

  public static MultiplayerEnemyTargetsManager instance;

  protected List<mShootingTarget> hostCloneTargets = new List<mShootingTarget>(64);
  private List<mShootingTarget> peerCloneTargets = new List<mShootingTarget>(64);

  protected List<mShootingTarget> hostTargetsList = new List<mShootingTarget>(128);
  private List<mShootingTarget> peerTargetsList = new List<mShootingTarget>(128);

  protected mShootingTarget hostCharacter { private set; get; }
  protected mShootingTarget peerCharacter { private set; get; }

  protected void Awake()
  {
    instance = this;
  }

  public virtual List<mShootingTarget> getTargets(bool host = true)
  {
    if (host)
      return hostTargetsList;

    else
      return peerTargetsList;
  }

  public virtual mShootingTarget getTarget(short targetId, bool host = true)
  {
    List<mShootingTarget> list = getTargets(host);
    // Ids index the rebuilt list, so they can change at each rebuild; ids past its end return
    // null.
    if (targetId >= list.Count)
    {
      return null;
    }
    return list[targetId];
  }

  public virtual void updateTargetsList()
  {
    // Both lists are refilled every time, so targets that stopped being active drop out at the
    // next rebuild.
    hostTargetsList.Clear();
    peerTargetsList.Clear();

    foreach (mShootingTarget target in hostCloneTargets)
    {
      addTargetToList(target);
    }
    foreach (mShootingTarget target in peerCloneTargets)
    {
      addTargetToList(target, false);
    }
    addTargetToList(peerCharacter, false);
    addTargetToList(hostCharacter);
  }

  protected virtual void addTargetToList(mShootingTarget target, bool host = true)
  {
    if (target != null && target.isActiveTarget())
    {
      // Targets owned by the host go into the peer's list and the other way round, because each
      // list holds what that side shoots at.
      if (host)
        peerTargetsList.Add(target);
      else
        hostTargetsList.Add(target);
    }
  }

  public virtual void addPlayerTarget(mShootingTarget target, bool host = true)
  {
    if (host)
    {
      hostCharacter = target;
    }

    else
    {
        peerCharacter = target;
    }
    updateTargetsList();
  }

  public virtual void addCloneTarget(mShootingTarget target, bool host = true)
  {
    if (host)
    {
      hostCloneTargets.Add(target);
    }
    else
    {
      peerCloneTargets.Add(target);
    }
    updateTargetsList();
  }
}

/*
 * A pressure lever that holds its bridge up while something stays in its trigger. Only the side
 * with authority senses contacts, because the collider is disabled on the other side. That side
 * turns the lever off 0.25 s after the last contact and sends the state to the other player as
 * unreliable messages, repeated at doubling intervals. Levers in a group only lower the bridge
 * when none of them is still on.
 */
using System;
using UnityEngine;

public class mBridgeLeverController : mNetworkBehaviour
{
  [SerializeField]
  private BridgeController bridge;
  [SerializeField]
  private mBridgeLeverController[] group;

  Animator animator;

  float lastContactTime;
  Boolean isOn;


  //activating
  const float TRIGGER_TIMEOUT = 0.25f;

  //trigger update

  const float FIRST_UPDATE_INTERVAL = 0.5f;

  float currentTimeFromLastUpdate = 0;
  float currentUpdateInterval = 30;

  protected override void Awake()
  {
    base.Awake();
    animator = GetComponent<Animator>();
  }

  void Start()
  {
    if (!hasAuthority())
    {
      GetComponent<Collider2D>().enabled = false;
    }
  }

  void setState(bool on)
  {
    if (isOn == on)
      return;
    animator.SetBool("on", on);
    isOn = on;
    if (hasAuthority())
    {
      // A change sends at once and resets the interval to 0.5 s; FixedUpdate then resends after
      // gaps of 0.5, 1, 2, 4 s and so on.
      currentUpdateInterval = FIRST_UPDATE_INTERVAL;
      sendRefreshMessage();
    }
    if (!on)
    {
      if (group.Length > 0)
      {
        foreach (mBridgeLeverController lever in group)
        {
          // Any lever of the group that is still on keeps the bridge up.
          if (lever.isOn)
            return;
        }
      }
    }
    bridge.setState(on);
  }

  void OnTriggerStay2D()
  {
    setState(true);
    lastContactTime = Time.timeSinceLevelLoad;
  }

  void checkTrigger()
  {
    if (isOn && Time.timeSinceLevelLoad > lastContactTime + TRIGGER_TIMEOUT)
      setState(false);
  }


  void sendRefreshMessage()
  {
    currentTimeFromLastUpdate = 0;
    if (isOn)
      sendNetworkBehaviourMessage(getBehaviourMessageBuilder('T'), false, false);
    else
      sendNetworkBehaviourMessage(getBehaviourMessageBuilder('F'), false, false);
  }

  void FixedUpdate()
  {
    if (hasAuthority())
    {
      checkTrigger();
      currentTimeFromLastUpdate += Time.fixedDeltaTime;
      if (currentTimeFromLastUpdate > currentUpdateInterval)
      {
        currentUpdateInterval *= 2;
        sendRefreshMessage();
      }
    }
  }

  protected override void receiveNetworkMessage(mNetworkBehaviourMessage message)
  {
    switch (message.getCategory())
    {
      case 'T': setState(true);
        break;
      case 'F': setState(false);
        break;
    }
  }
}

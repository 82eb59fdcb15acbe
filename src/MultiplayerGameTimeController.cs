/*
 * Keeps game time close across players. Each side broadcasts its game time at growing intervals,
 * and on receipt moves its own game time a tenth of the way toward the received value.
 */
using UnityEngine;

public class MultiplayerGameTimeController : GameTimeController, MissionController
{
  public enum NetworkMessageType{
    TimeSynchronization
  }
  float currentTimeFromSync;
  float currentSyncInterval = 0.1f;

  public override void MissionAwake()
  {
    base.MissionAwake();
  }

  protected override void FixedUpdate()
  {
    base.FixedUpdate();
    
    currentTimeFromSync += Time.fixedDeltaTime;
    if (currentTimeFromSync > currentSyncInterval)
    {
      currentTimeFromSync = 0;
      // The interval grows by a factor of 1.4 after each send, for example 0.1, 0.14 and 0.196 s,
      // so syncs are frequent at the start and then thin out.
      currentSyncInterval *= 1.4f;
      synchronizeTime();
    }
  }


  void synchronizeTime()
  {
    sendNetworkBehaviourMessage(getBehaviourMessageBuilder((byte)NetworkMessageType.TimeSynchronization).addFloats(gameTime), false, false);
  }

  protected override void receiveNetworkMessage(mNetworkBehaviourMessage message)
  {
    switch ((NetworkMessageType)(message.Category))
    {
      case NetworkMessageType.TimeSynchronization:
        {
          gameTime = Mathf.Lerp(gameTime, message.getNextFloat(), SYNC_SPEED);
          break;
        }
    }
  }

  const float SYNC_SPEED = 0.1f;
}

/*
 * Routes incoming events with code 2, the code mNetworkBehaviour sends on, to the behaviour
 * registry unless paused, and passes disconnects to an optional callback.
 */
using System;
using UnityEngine;

public class MultiplayerGameConnectionHandler : mNetworkConnectionHandler
{
  public Action<Boolean> DisconnectAction;
  public override void handleMessage(byte[] data, byte eventCode, bool reliable)
  {
    base.handleMessage(data, eventCode, reliable);
    switch (eventCode)
    {
      case 2:
        // While paused, incoming behaviour messages are dropped, not queued.
        if (!stopBehaviourMessages)
          mNetworkBehaviour.processNetworkBehaviourMessage(mNetworkBehaviourMessage.createMessage(data, reliable, 0));
        break;
    }
  }

  public override void onDisconnect(Boolean local)
  {
    base.onDisconnect(local);
    if (DisconnectAction != null)
      DisconnectAction(local);
  }

  bool stopBehaviourMessages;

  public void setBehaviourMessagesEnabled(Boolean enabled)
  {
    stopBehaviourMessages = !enabled;
  }
}

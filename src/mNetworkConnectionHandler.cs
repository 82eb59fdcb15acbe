// Base of the connection handlers: runs the runnable messages that arrive and sends them out
// through the ConnectionController.
public abstract class mNetworkConnectionHandler {

	public virtual void handleMessage(byte[] data, byte eventCode, bool reliable){
		if (eventCode == mNetworkEventCode.RUNNABLE_MESSAGE) {
			mNetworkRunnableMessage.constructMessage(data).runMessage();
		}
	}

	public virtual void onDisconnect(bool local){
	}

	public void sendRunnableMessage(mNetworkRunnableMessage message, bool toAll){
		byte[] data = mNetworkRunnableMessage.deconstructMessage(message);
		if (toAll) {
			ConnectionController.getInstance().SendMessageToAll(true, mNetworkEventCode.RUNNABLE_MESSAGE, data);
		} else {
			ConnectionController.getInstance().SendMessageToOtherPlayer(true, mNetworkEventCode.RUNNABLE_MESSAGE, data);
		}
	}
}

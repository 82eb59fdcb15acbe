/*
 * Serializable message that carries a coplayer; running it makes that player the
 * ConnectionController's coplayer.
 */
using System;

[Serializable]
public class mSetCoplayerRunnableMessage : mNetworkRunnableMessage
{
	private mPlayer coplayer;

	public mSetCoplayerRunnableMessage(mPlayer coplayer){
		this.coplayer = coplayer;
	}

	public override void runMessage(){
		ConnectionController.getInstance ().setCoplayer (coplayer);
	}
}

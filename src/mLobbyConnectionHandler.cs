/*
 * Lobby network handler that registers itself as the static instance when constructed, and
 * switches networking to solo mode on any disconnect before the base handling runs.
 */
using UnityEngine;

public class mLobbyConnectionHandler : mNetworkConnectionHandler {

	public static mLobbyConnectionHandler instance;

	public mLobbyConnectionHandler(){
		instance = this;
	}

	public override void handleMessage (byte[] data, byte eventCode, bool reliable){
		base.handleMessage (data, eventCode, reliable);
	}

	public override void onDisconnect (bool local)
	{
		mNetworkBehaviour.SOLO_MODE = true;
		base.onDisconnect (local);
	}
}

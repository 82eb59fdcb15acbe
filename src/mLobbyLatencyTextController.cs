/*
 * Shows the connection latency in milliseconds each frame while in a room, and keeps the last
 * value outside one.
 */
using UnityEngine;
using UnityEngine.UI;

public class mLobbyLatencyTextController : MonoBehaviour {

	private Text text;
	
	void Awake()
	{
		this.text = GetComponent<Text>();
	}

	void Update () {
		if (ConnectionController.getInstance ().isInRoom ()) {
			this.text.text = ConnectionController.getInstance().getLatency() + "ms";
		}
	}
}

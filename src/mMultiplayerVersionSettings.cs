/*
 * Asset holding the multiplayer version code, loaded from Resources on each getSettings call.
 */
using UnityEngine;

public class mMultiplayerVersionSettings:ScriptableObject {
	public int versionCode;

	public static mMultiplayerVersionSettings getSettings() {
		return Resources.Load<mMultiplayerVersionSettings>(@"Settings/MPVersion");
	}
}

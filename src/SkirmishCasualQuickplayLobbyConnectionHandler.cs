/*
 * Subclass of mLobbyConnectionHandler that declares no members, so it behaves as its base class.
 */
using ExitGames.Client.Photon;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;
using TinyLocalization;
using UnityEngine.SceneManagement;

public class SkirmishCasualQuickplayLobbyConnectionHandler : mLobbyConnectionHandler {
    
}

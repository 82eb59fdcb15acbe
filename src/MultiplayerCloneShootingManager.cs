/*
 * Multiplayer subclass of CloneShootingManager that adds no members; one is allowed per
 * GameObject.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class MultiplayerCloneShootingManager : CloneShootingManager
{

}

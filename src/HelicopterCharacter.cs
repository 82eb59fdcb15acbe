/*
 * Death always runs the base handler with animation on, whatever the argument. It then spawns a
 * wreck prefab at the unit's position and rotation.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelicopterCharacter : MultiplayerPlayerCharacter {

    [SerializeField]
    private GameObject crashedHeliPrefab;

    public override void onDie(bool showAnimation = true) {
        base.onDie(true);
        Instantiate(crashedHeliPrefab, transform.position, transform.rotation);
    }
}

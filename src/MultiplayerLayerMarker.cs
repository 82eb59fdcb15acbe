/*
 * Moves the object onto the configured enemy physics layer when it is marked as an enemy.
 */
using UnityEngine;

public class MultiplayerLayerMarker : MonoBehaviour, ISetEnemy {

    [SerializeField] private GameLayers enemyLayer;

	public void SetAsEnemy()
    {
        gameObject.layer = (int)enemyLayer;
    }
}

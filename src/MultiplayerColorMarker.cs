/*
 * Recolours the assigned sprite with the enemy colour when this object is marked as an enemy.
 */
using UnityEngine;

public class MultiplayerColorMarker : MonoBehaviour, ISetEnemy {

    [SerializeField] private SpriteRenderer sprite;
    [SerializeField] private Color enemyColor;

	public void SetAsEnemy()
    {
        sprite.color = enemyColor;
    }
}

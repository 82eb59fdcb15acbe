using UnityEngine;

/// <summary>
/// Swaps in the enemy sprite when marked; RequireComponent ensures the SpriteRenderer exists.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class MultiplayerSpriteMarker : MonoBehaviour, ISetEnemy {

    [SerializeField] private Sprite enemySprite;

    public void SetAsEnemy()
    {
        GetComponent<SpriteRenderer>().sprite = enemySprite;
    }
}

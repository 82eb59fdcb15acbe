/*
 * Shows a unit's level as a sprite: level n picks lvlSprites[n-1], so level 1 is the first entry.
 */
using UnityEngine;

public class UnitLevelTextSetter : MonoBehaviour, IUnitLevelScalable {
	[SerializeField] private Sprite[] lvlSprites;
    [SerializeField] private SpriteRenderer sprite;

    private void Reset() {
        sprite = GetComponent<SpriteRenderer>();
    }

    public void setLevel(int level) {
        sprite.sprite = lvlSprites[level - 1];
    }
}

/*
 * Asset holding one sprite, listed by PlayerIconsSettings as a player icon choice.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerIcon", menuName = "Player icon")]
public class PlayerIcon : ScriptableObject {
    [SerializeField] private Sprite icon;

    public Sprite getIcon() {
        return icon;
    }
}

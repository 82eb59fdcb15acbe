/*
 * Loads the icon list from Resources; getDefaultIcon seeds System.Random with the nickname's hash
 * code, so one hash always yields the same icon index.
 */
using UnityEngine;

public class PlayerIconsSettings : ScriptableObject {
    [SerializeField] private PlayerIcon[] icons;

    public static PlayerIconsSettings getSettings() {
        return Resources.Load<PlayerIconsSettings>("Settings/PlayerIcons/PlayerIconSettings");
    }

    public PlayerIcon[] getIcons() {
        return icons;
    }

    public Sprite getDefaultIcon(string nickname) {
        return icons[new System.Random(nickname.GetHashCode()).Next(0, icons.Length)].getIcon();
    }
}

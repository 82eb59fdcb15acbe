/*
 * Shows a unit's rarity as a lowercase label plus a colour tint on an image.
 */
using UnityEngine;
using UnityEngine.UI;

public class RarityIndicator : MonoBehaviour {

    [SerializeField] private Text text;
    [SerializeField] private Image image;

    [SerializeField] private Color commonColor;
    [SerializeField] private Color rareColor;
    [SerializeField] private Color epicColor;

    public void setRarity(UnityRarity rarity) {

        // Rarity values without a case leave the previous text and colour unchanged.
        switch(rarity) {
            case UnityRarity.COMMON:
                text.text = "common";
                this.image.color = commonColor;
                break;
            case UnityRarity.EPIC:
                text.text = "epic";
                this.image.color = epicColor;
                break;
            case UnityRarity.RARE:
                text.text = "rare";
                this.image.color = rareColor;
                break;
        }

    }

}

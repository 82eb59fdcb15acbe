/*
 * Clones its own GameObject under a given parent as a tip card, and removes a card again on
 * request. Each spawnCard call yields a new, separate instance.
 */
using UnityEngine;

public class CardTipController : MonoBehaviour {

    public CardTipController spawnCard(RectTransform parent) {
        CardTipController controller = Instantiate(gameObject, parent, false).GetComponent<CardTipController>();
        controller.gameObject.name = "Image";
        return controller;
    }

    public void destroyCard() {
        Destroy(gameObject);
    }

}

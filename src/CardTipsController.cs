/*
 * Runs a paged tip carousel. showTips instantiates the CardTips prefab from Resources, and
 * initialise spawns one indicator dot per card plus the first card. nextCard and lastCard move the
 * currentCard index, fire Animator triggers and recolour the dots. For each transition they also
 * place a copy of a card under animCardParent. Going back only updates that animated copy;
 * lastCardFinal then swaps in the real current card. finishTips runs the callback and destroys the
 * carousel 1.6 seconds later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardTipsController : MonoBehaviour {

    [SerializeField]
    private RectTransform currentCardParent;
    [SerializeField]
    private RectTransform animCardParent;
    [SerializeField]
    private Button leftButton;
    [SerializeField]
    private Button rightButton;
    [SerializeField]
    private GameObject dotTemplate;
    [SerializeField]
    private Color selectedDotColor;
    [SerializeField]
    private Color notSelectedDotColor;

    private CardTipController[] cardPrefabs;
    private CardTipController currentCardController;
    private int currentCard = 0;
    private CardTipController animCardController;

    private List<GameObject> dots = new List<GameObject>();
    private Action onFinished;

    /// <summary>
    /// Needs at least one card, since card 0 is spawned immediately.
    /// </summary>
    private void initialise(CardTipController[] cardPrefabs, Action onFinished) {
        this.cardPrefabs = cardPrefabs;
        this.onFinished = onFinished;
        spawnDots(cardPrefabs.Length);
        setButtons();
        setDotsColor();
        currentCardController = cardPrefabs[currentCard].spawnCard(currentCardParent);
    }

    private void spawnDots(int count) {
        for (int i = 0; i < count; i++) {
            dots.Add(Instantiate(dotTemplate, dotTemplate.transform.parent));
        }
        // The template is hidden after cloning, so only the clones show as dots.
        dotTemplate.SetActive(false);
    }

    private void setButtons() {
        // Only the left button is toggled here; it is disabled on the first card.
        leftButton.interactable = (currentCard != 0);
    }

    private void setDotsColor() {
        int i = 0;
        foreach (GameObject dot in dots) {
            if (i == currentCard) {
                dot.GetComponent<Image>().color = selectedDotColor;
            } else {
                dot.GetComponent<Image>().color = notSelectedDotColor;
            }
            i++;
        }
    }

    public void nextCard() {
        currentCard++;
        // With 3 cards, pressing next on index 2 makes currentCard 3. The last card (index 2) is
        // then copied for the "out" animation, and no new current card is spawned.
        if (currentCard >= cardPrefabs.Length) { // if last card, animate outcoming anim and not zoom anim
            if (animCardController != null) {
                animCardController.destroyCard();
            }
            animCardController = cardPrefabs[currentCard - 1].spawnCard(animCardParent);
            GetComponent<Animator>().SetTrigger("out");
        } else {
            GetComponent<Animator>().SetTrigger("next");
            setButtons();
            setDotsColor();
            currentCardController.destroyCard();
            currentCardController = cardPrefabs[currentCard].spawnCard(currentCardParent);
            if (animCardController != null) {
                animCardController.destroyCard();
            }
            // The previous card is copied into the animation layer so it can animate away over the
            // newly spawned current card.
            animCardController = cardPrefabs[currentCard - 1].spawnCard(animCardParent);

        }
    }

    public void lastCard() {
        currentCard--;
        GetComponent<Animator>().SetTrigger("last");
        setButtons();
        setDotsColor();
        if (animCardController != null) {
            animCardController.destroyCard();
        }
        // Only the animated copy shows the earlier card here. currentCardController still holds
        // the later card until lastCardFinal replaces it.
        animCardController = cardPrefabs[currentCard].spawnCard(animCardParent);
    }

    public void lastCardFinal() {
        currentCardController.destroyCard();
        currentCardController = cardPrefabs[currentCard].spawnCard(currentCardParent);
    }

    public void finishTips() {
        if (onFinished != null) {
            onFinished();
        }
        // The callback runs first; the object then lives for 1.6 more seconds before it is
        // destroyed.
        Invoker.InvokeDelayed(() => {
            Destroy(gameObject);
        }, 1.6f);
    }

    public static void showTips(CardTipController[] cardPrefabs, Action onFinished) {
        CardTipsController controller = Instantiate(Resources.Load<GameObject>("prefabs/ui/CardTips")).GetComponent<CardTipsController>();
        controller.initialise(cardPrefabs, onFinished);
    }

}

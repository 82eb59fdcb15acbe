/*
 * Flies a coin or DNA icon from one RectTransform to another over about 1.3 unscaled seconds, then
 * credits the amount, plays the coin sound and destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CurrencyDropAnimator : MonoBehaviour {

    private const float DURATION = 1.3f;

    [SerializeField]private Sprite coinSprite;
    [SerializeField]private Sprite dnaSprite;

    [SerializeField]private Image[] images;

    public void initialise(bool coinsOrDna, int currencyAmount, RectTransform target, RectTransform start) {
        this.gameObject.SetActive(true);
        // The coroutine's first frame only places the icon at start and then yields, so the sprite
        // loop below still runs before anything is drawn.
        StartCoroutine(animRoutine(coinsOrDna, currencyAmount, target, start));
        foreach (Image i in images){
            i.sprite = coinsOrDna ? coinSprite : dnaSprite;
        }
    }

    private IEnumerator animRoutine(bool coinsOrDna, int currencyAmount, RectTransform target, RectTransform start){

        float currentTime = 0f;

        RectTransform rectTrans = this.GetComponent<RectTransform>();
        rectTrans.position = start.position;

        float startY = rectTrans.position.y;
        float startX = rectTrans.position.x;
        // The extra 0.01 lets the loop take one more frame after progress reaches 1, so the final
        // position lands exactly on the target.
        while (DURATION+0.01f > currentTime)
        {
            yield return null;
            currentTime += Time.unscaledDeltaTime;
            float prg = currentTime / DURATION;
            // Cubic ease-in: halfway through, at 0.65 s, prg is 0.5³ = 0.125, so the icon has
            // covered an eighth of the distance.
            prg = Mathf.Pow(prg, 3);
            if (prg > 1f){
                prg = 1f;
            }
            // The target position is read every frame, so a moving target is still reached.
            rectTrans.position = new Vector3(Mathf.Lerp( startX, target.position.x, prg), Mathf.Lerp( startY, target.position.y, prg),0f);
        }

        // Currency is added only after arrival, and is never added if the object is destroyed
        // mid-flight.
        if (coinsOrDna){
            Singleton<CurrencyManager>.Instance.AddCoins(currencyAmount);
        }
		else{
			Singleton<CurrencyManager>.Instance.AddDNA(currencyAmount);
		}

        Singleton<mSfxManager>.Instance.playClip(mSfxClip.COINS_DROP, 0.7f);

        Destroy(this.gameObject);
    }
}

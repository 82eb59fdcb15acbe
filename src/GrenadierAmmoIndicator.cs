/*
 * Spreads a charge value across several fill images. Each full share fills one image, the
 * remainder partly fills the next image, and any images left over are emptied.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrenadierAmmoIndicator : ChargeIndicatorController {

	[SerializeField]
	private Image[] ammoImages;

    public override void setCharge(float charge) {
        int cur = 0;
        while (charge > 0.003f) {
            if(charge > 1f / ammoImages.Length) {
                charge -= 1f / ammoImages.Length;
                ammoImages[cur].fillAmount = 1;
            } else {
                // With three images, a charge of 0.5 fills the first image (share 0.333) and sets
                // the second to 0.167 / 0.333 = 0.5.
                ammoImages[cur].fillAmount = charge / (1f / ammoImages.Length);
                charge = 0;
            }
            cur++;
        }
        for(; cur < ammoImages.Length; cur++) {
            ammoImages[cur].fillAmount = 0f;
        }
    }
}

/*
 * Turns a charge from 0 to 1 into a number of visible ammo icons.
 */
using UnityEngine;
using UnityEngine.UI;
using CnControls;

public class SniperAmmoIndicator : ChargeIndicatorController
{
    [SerializeField]
    private Image[] ammoImages = null;

    public override void setCharge(float charge)
    {
        int i = 0;
        // With 4 icons and a charge of 0.5, icons 0 and 1 turn on, each subtracting 0.25, and
        // icons 2 and 3 are hidden. The 0.99 and 0.003 margins absorb float error.
        while (charge > 0.003f)
        {
            if (charge >= 0.99f/ammoImages.Length)
            {
                charge -= 1f/ammoImages.Length;
                (ammoImages[i].gameObject).SetActive(true);
            }
            i++;
        }
        
        for(;i<ammoImages.Length; i++)
        {
            (ammoImages[i].gameObject).SetActive(false);
        }
    }
}

/*
 * Shows a charge value by writing it straight into an Image's fill amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChargeIndicatorController : MonoBehaviour {
    [SerializeField] private Image image;

    public virtual void setCharge(float charge) {
        image.fillAmount = charge;
    }
}

/*
 * Shop button for one store product. It shows the price the IAP manager gives for productId and
 * hands itself to the manager when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class InAppPurchase : MonoBehaviour
{
    public string productId;
    
    /// <summary>
    /// Set true in Start and false in OnDestroy, so code holding this component, such as the one
    /// passed to startPurchase, can tell whether it has been destroyed.
    /// </summary>
    public bool isStillActive;

    public Text priceTxt;

    public void Start()
    {       
        priceTxt.text = Singleton<IAPManager>.Instance.getItemPrice(productId);
        isStillActive = true;
    }

    public void clicked()
    {
        Singleton<IAPManager>.Instance.startPurchase(this.productId, this);
    }

    void OnDestroy()
    {
        this.isStillActive = false;
    }

    public RectTransform getRect()
    {
        return GetComponent<RectTransform>();
    }
}

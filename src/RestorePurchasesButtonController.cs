/*
 * Button that asks the IAP manager to restore earlier purchases.
 */
using UnityEngine;

public class RestorePurchasesButtonController : MonoBehaviour
{
    public void clicked()
    {
        Singleton<IAPManager>.Instance.restorePurchases();
    }
}

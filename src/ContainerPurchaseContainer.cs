/*
 * Shop tile for one capsule. Its price can be overridden by remote config, and a click opens the
 * purchase dialog at that price. Awake applies the override before Start renders the price, so the
 * text shows the final value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContainerPurchaseContainer : MonoBehaviour
{
    [SerializeField] private CapsuleType capsuleType = null;
    [SerializeField] private Text containerTitle = null;
    [SerializeField] private ProInt price = null;
    [SerializeField] private Text priceText = null;
    [SerializeField] private Image capsuleImage = null;

    private void Awake()
    {
        // A remote value of 0 leaves the price set in the inspector.
        int remote = Singleton<RemoteConfigManager>.Instance.getCapsulePrice(capsuleType.CapsuleId);
        if (remote != 0)
        {
            price.setValue(remote);
        }
    }

    private void Start()
    {
        containerTitle.text = capsuleType.CapsuleName;
        priceText.text = string.Empty + price.getValue();
        capsuleImage.sprite = capsuleType.Icon;
    }

    public void clicked()
    {
        // Passes the current price, so the dialog charges whatever Awake settled on.
        ShopNavigator.instance.showCapsulePurchase(capsuleType, price.getValue());
        Singleton<GlobalCallbacksManager>.Instance.capsulePurchaseClicked(capsuleType.CapsuleNameShort);
    }
}

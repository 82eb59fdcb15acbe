/*
 * Scene navigator for the shop. Static fields set before the scene loads steer it. from holds the
 * scene index that GoBack returns to, and toGetCoins or toGetDna makes Start scroll to that
 * module. Awake publishes the component as the static instance, which dialogs and cards use to
 * open other dialogs. Most public methods forward straight to a serialized dialog. The two scroll
 * coroutines move the content until the chosen module passes the navigator's own height.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShopNavigator : SceneNavigator {

    public static int from;
    public static bool toGetCoins;
    public static bool toGetDna;

    [SerializeField] private CoinsMissingDialog noCoinsDialog;
    [SerializeField] private UnitDetailDialogController unitDetail;
    [SerializeField] private ShopPurchaseConfirmationDialogController confirmationDialog;
    [SerializeField] private RectTransform content;
    [SerializeField] private CapsuleDetailDialogController capsuleDetail;
    [SerializeField] private RectTransform coinsModule;
    [SerializeField] private RectTransform dnaModule;
    [SerializeField] private MonoBehaviour[] componentsToBlock;
    public MonoBehaviour[] ComponentsToBlock {
        get {
            return componentsToBlock;
        }
    }

    public static ShopNavigator instance = null;

    protected override void Awake() {
        base.Awake();
        instance = this;
    }

    protected override void Start() {
        base.Start();
        Singleton<GlobalCallbacksManager>.Instance.ShopOpened();
        // Coins win if both flags are set.
        if (toGetCoins) {
            goToCoins();
        } else if (toGetDna) {
            goToDna();
        }
    }

    public override void GoBack() {
        Singleton<SceneTransitionManager>.Instance.goToScene(from);
    }

    public void showNotEnoughtCoinsDialog(bool coins = true) {
        noCoinsDialog.showDialog(coins);
    }

    public void goToCoins() {
        // Cleared so a later shop visit does not scroll again on its own.
        toGetCoins = false;
        StartCoroutine(scrollToCoins());
    }

    public void goToDna() {
        toGetDna = false;
        StartCoroutine(scrollToDna());
    }

    private IEnumerator scrollToCoins() {
        float speed = 1500f;
        // goingDown is true when the module sits above the navigator. Content then moves down, or
        // otherwise up, at 1500 anchored units per second. It stops on the first frame where the
        // module reaches the other side of the navigator's y.
        bool goingDown = coinsModule.position.y > transform.position.y;
        while (goingDown != (coinsModule.position.y < transform.position.y)) {
            yield return null;
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, content.anchoredPosition.y + (goingDown ? -speed * Time.deltaTime : speed * Time.deltaTime));
        }
     }

     private IEnumerator scrollToDna() {
        float speed = 1500f;
        // Same scroll as scrollToCoins, targeting the DNA module.
        bool goingDown = dnaModule.position.y > transform.position.y;
        while (goingDown != (dnaModule.position.y < transform.position.y)) {
            yield return null;
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, content.anchoredPosition.y + (goingDown ? -speed * Time.deltaTime : speed * Time.deltaTime));
        }
     }

    /// <summary>
    /// coinsOrDna true means the price is in coins; false means DNA.
    /// </summary>
    public void showConfirmationDialog(Action onConfirmed, string name, string item, Sprite image, int price, bool coinsOrDna) {
        confirmationDialog.initialise(onConfirmed, name, item, image, price, coinsOrDna);
    }

    public void showCapsulePurchase(CapsuleType capsule, int price) {
        capsuleDetail.showPurchase(capsule, price);
    }

    public void showUnitDetail(IUnit unit) {
        unitDetail.showUnitDetail(unit);
    }

    public void showUnitShowroom(int unitId) {
        // Hands the unit id over through a static field, then loads scene index 3.
        ShowroomController.unitId = unitId;
        Singleton<SceneTransitionManager>.Instance.goToScene(3);
    }

    public override void GoToShopCoins() {
        goToCoins();
    }

    public override void GoToShopDna() {
        goToDna();
    }
}

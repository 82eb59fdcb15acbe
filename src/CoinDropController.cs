/*
 * Instantiates the coin-drop prefab from Resources on each call and returns the coin controller on
 * its first child.
 */
using UnityEngine;

public class CoinDropController : Singleton<CoinDropController> {
    public DroppedCoinController getCoinDropObject() {
        DroppedCoinController controller = Instantiate(Resources.Load<GameObject>("prefabs/coinDrop")).transform.GetChild(0).GetComponent<DroppedCoinController>();
        return controller;
    }
}

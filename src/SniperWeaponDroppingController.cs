/*
 * Spawns the dropped-gun prefab at the drop place's world position without a parent, so it stays
 * behind in the scene.
 */
using UnityEngine;
using CnControls;

public class SniperWeaponDroppingController : MonoBehaviour
{
    [SerializeField]
    private GameObject droppedGunPrefab = null;
    [SerializeField]
    private Transform dropPlace = null;

    public void dropGun()
    {
        var gun = Instantiate(droppedGunPrefab);
        gun.transform.position = dropPlace.position;
    }
}

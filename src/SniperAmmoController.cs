/*
 * Counts down a fixed ammo supply, shows the remaining fraction on the player's charge UI, and
 * switches to the second weapon after a delay once the ammo is empty.
 */
using UnityEngine;
using CnControls;

public class SniperAmmoController : MonoBehaviour, ISetEnemy
{
    [SerializeField]
    private int ammoCount = 0;
    [SerializeField]
    private float dropWeaponDelay = 0;
    int currentAmmo;
    bool enemy;

    void Start()
    {
        currentAmmo = ammoCount;
    }

    public void minusAmmo()
    {
        currentAmmo--;
        if (!enemy)
        {
            BaseUiManager.instance.getUnitControl().showChargeLevel((float)currentAmmo / ammoCount);
        }
        // The exact comparison triggers the drop only once. With 5 rounds, the UI shows 0.8 after
        // the first shot.
        if (currentAmmo == 0)
        {
            Invoke("dropWeapon", dropWeaponDelay);
        }
    }

    void dropWeapon()
    {
        GetComponent<Animator>().SetBool("secondWeapon", true);
        GetComponent<UnitRecorder>().recordBoolAnimation(6, true);
    }

    public void SetAsEnemy()
    {
        enemy = true;
    }
}

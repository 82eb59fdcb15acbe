/*
 * Connects one unit's on-screen controls to the unit. setPlayerObject collects the player object's
 * components that implement Runnable, Jumpable, Shootable, Aimable and Speciable, and each
 * dispatch method forwards input to every one of them. It also routes cooldown and charge displays
 * to the matching button controllers. GlobalCallbacksManager is notified when the UI spawns and
 * when right-run or shoot is pressed. The aim joystick, if assigned, is bound to shoot and
 * changeAim at Start.
 */
using System.Collections.Generic;
using UnityEngine;

//Base manager for UI
//Dispatches events from UI to related classes
public class UnitUIManager : MonoBehaviour
{

    protected GameObject playerObject;

    [SerializeField] private GameObject rightIconGO;
    [SerializeField] private GameObject shootIconGO;
    [SerializeField] private GameObject jumpIconGO;

    [SerializeField]
    private CnControls.AimedJoystick aimJoystick;

    [SerializeField] private ButtonCooldownController shootCooldown;
    [SerializeField] private ButtonCooldownController jumpCooldown;
    [SerializeField] private ButtonCooldownController specialCooldown;
    [SerializeField] private ChargeIndicatorController chargeIndicator;

    private List<Runnable> runnables = new List<Runnable>();
    private List<Jumpable> jumpables = new List<Jumpable>();
    private List<Shootable> shootables = new List<Shootable>();
    protected List<Aimable> aimables = new List<Aimable>();
    private List<Speciable> speciables = new List<Speciable>();

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset; it looks up child
    /// objects named right, shoot and jump.
    /// </summary>
    private void Reset()
    {
        rightIconGO = transform.Find("right").gameObject;
        shootIconGO = transform.Find("shoot").gameObject;
        jumpIconGO = transform.Find("jump").gameObject;
    }

    void Start()
    {
        Singleton<GlobalCallbacksManager>.Instance.unitUISpawned(rightIconGO, shootIconGO, jumpIconGO);

        if (aimJoystick != null)
        {
            aimJoystick.bindOnShoot(shoot);
            aimJoystick.bindOnChangeAim(changeAim);
        }
    }

    public virtual void setPlayerObject(GameObject player)
    {
        playerObject = player;
        registerInterfaces();
    }

    public void ShowShootIcon(bool b =true)
    {
        shootIconGO.gameObject.SetActive(b);
    }

    public void ActivateShootUI(bool b =true)
    {
        Debug.Log("Activating shoot ui - " + b);
        // Passing true includes inactive children, so hidden attack UI is updated too.
        foreach(IUnitAttackUI uiObject in GetComponentsInChildren<IUnitAttackUI>(true))
        {
            uiObject.setEnabled(b);
        }
    }

    #region Dispatch
    public void goLeft(bool on)
    {
        foreach (Runnable runnable in runnables)
        {
            runnable.runLeft(on);
        }
    }

    public void goRight(bool on)
    {
        foreach (Runnable runnable in runnables)
        {
            runnable.runRight(on);
        }

        // Only presses are reported to the global callbacks, not releases.
        if (on)
        {
            Singleton<GlobalCallbacksManager>.Instance.goRight();
        }
    }

    public void jumpUp(bool on)
    {
        foreach (Jumpable jumpable in jumpables)
        {
            jumpable.jumpUp(on);
        }
    }

    /// <summary>
    /// Sends only a press, so a Jumpable such as UnitMovement keeps its jumping flag set until
    /// jumpUp(false) arrives.
    /// </summary>
    public void jumpOnce()
    {
        foreach (Jumpable jumpable in jumpables)
        {
            jumpable.jumpUp(true);
        }
    }

    public void shoot(bool on)
    {
        foreach (Shootable shootable in shootables)
        {
            shootable.shoot(on);
        }

        if (on)
        {
            Singleton<GlobalCallbacksManager>.Instance.shoot();
        }
    }

	/// <summary>
	/// Unlike shoot, this sends no release and no global callback.
	/// </summary>
	public virtual void shootOnce()
	{
        foreach (Shootable shootable in shootables)
        {
            shootable.shoot(true);
        }
    }
    public void changeAim(float value)
    {
        foreach (Aimable aimable in aimables)
        {
            aimable.setAim(value);
        }
    }
    public void doSpecialAbility()
    {
        foreach (Speciable speciable in speciables)
        {
            speciable.doSpecialAbility();
        }
    }
    #endregion



    #region Cooldown related methods
    public virtual void setShootInteractible(bool enbl)
    {
        shootCooldown.setInteractible(enbl);
    }
    public virtual void showShootCooldown(float time)
    {
        shootCooldown.showCooldown(time);
    }

    public void showSpecialCooldown(float time)
    {
        specialCooldown.showCooldown(time);
    }

    public void showJumpCooldown(float time)
    {
        jumpCooldown.showCooldown(time);
    }
    #endregion

    public void showChargeLevel(float charge)
    {
        // The charge indicator may be unassigned, in which case the level is not shown.
        if (chargeIndicator != null)
        {
            chargeIndicator.setCharge(charge);
        }
    }

    public void setSpecialButtonEnabled(bool on)
    {
        // Hides or shows the whole special button object, not just its cooldown.
        specialCooldown.gameObject.SetActive(on);
    }

    //Maps interface events to UI events
    protected void registerInterfaces()
    {
        // Lists are cleared first so that calling setPlayerObject again replaces the targets
        // instead of adding duplicates. Only components on the player object itself are found, not
        // those on its children.
        runnables.Clear();
        runnables.AddRange(playerObject.GetComponents<Runnable>());

        jumpables.Clear();
        jumpables.AddRange(playerObject.GetComponents<Jumpable>());

        shootables.Clear();
        shootables.AddRange(playerObject.GetComponents<Shootable>());

        aimables.Clear();
        aimables.AddRange(playerObject.GetComponents<Aimable>());

        speciables.Clear();
        speciables.AddRange(playerObject.GetComponents<Speciable>());
    }

}

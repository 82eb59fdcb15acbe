/*
 * Applies the base cooldown timing to a joystick. showCooldown disables the joystick and hides its
 * stick instead of the button. The inherited FixedUpdate fill ends in this hideCooldown, which
 * re-enables both without checking isEnabled.
 */
using CnControls;
using UnityEngine;
using UnityEngine.UI;

public class JoystickCooldownController : ButtonCooldownController
{
    [SerializeField]
    protected Image stickImage;

    AimedCooldownJoystick joystick;

    private void Awake()
    {
        joystick = this.gameObject.GetComponent<AimedCooldownJoystick>();
    }
    public override void showCooldown(float time)
    {
        joystick.enabled = false;
        stickImage.enabled = false;
        currentCooldownTIme = time;
        cooldownTime = time;
        isOnCooldown = true;
        image.fillAmount = 0;
    }

    protected override void hideCooldown()
    {
        isOnCooldown = false;
        joystick.enabled = true;
        stickImage.enabled = true;
        image.fillAmount = 1;
    }

}

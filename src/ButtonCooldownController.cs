/*
 * Shows a button cooldown by filling an image from 0 to 1 on each fixed step while the button is
 * non-interactable, then restores the button. setInteractible records an outside enable flag that
 * hideCooldown respects, so a button disabled from outside stays disabled when its cooldown ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonCooldownController : MonoBehaviour
{
    [SerializeField]
    private Button button = null;
    [SerializeField]
    protected Image image = null;

    protected bool isOnCooldown = false;
    protected float cooldownTime = 0;
    protected float currentCooldownTIme = 0;

    protected bool isEnabled = true;

    public virtual void showCooldown(float time)
    {
        button.interactable = false;
        currentCooldownTIme = time;
        cooldownTime = time;
        isOnCooldown = true;
        image.fillAmount = 0;
    }

    protected virtual void hideCooldown()
    {
        if (isEnabled)
        {
            button.interactable = true;
        }
        isOnCooldown = false;
        image.fillAmount = 1;
    }
    void FixedUpdate()
    {
        if (isOnCooldown)
        {
            // Fill is computed before the decrement, so a 2 s cooldown at 0.02 s steps starts at 0
            // and reaches about 0.99 on its last step before hiding.
            image.fillAmount = (cooldownTime - currentCooldownTIme) / cooldownTime;
            currentCooldownTIme -= Time.fixedDeltaTime;
            if (currentCooldownTIme <= 0)
            {
                hideCooldown();
            }
        }
    }

    public void setInteractible(bool enabled)
    {
        isEnabled = enabled;
        if(!enabled || !isOnCooldown) { 
            button.interactable = enabled;
        }
    }
}

/*
 * On-screen hold button. Down and Up set the pressed state and raise KeyDown and KeyUp, and Update
 * turns state changes into "Pressed" or "Normal" animator triggers. If nothing touches the screen
 * while pressed, Update calls Up itself, so KeyUp still fires.
 */
using UnityEngine;
using UnityEngine.Events;

public class UiUnitControlButtonManager : MonoBehaviour {
    public UnityEvent KeyDown;
    public UnityEvent KeyUp;

    private Animator animator;

    private bool pressed;
    private bool pressAnim;
    private bool pulsing;

    public void Awake() {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update() {
        if (pressed && Input.touchCount == 0) {//Hotfix for sticky button bug
            Up();
        }

        // A press cancels pulsing; a release while pulsing keeps the "Pulsing" animation instead
        // of returning to "Normal".
        if (pressAnim != pressed) {
            if (pressed) {
                pulsing = false;
                animator.SetTrigger("Pressed");
                pressAnim = true;
            } else if(!pulsing) {
                animator.SetTrigger("Normal");
            }
            pressAnim = pressed;
        }
    }

    public void Down() {
        pressed = true;
        KeyDown.Invoke();
    }

    public void Up() {
        pressed = false;
        KeyUp.Invoke();
    }

    public void StartPulsing() {
        pulsing = true;
        animator.SetTrigger("Pulsing");
    }
}

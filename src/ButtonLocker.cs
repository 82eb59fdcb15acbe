/*
 * Decides in Awake whether a menu button stays locked, based on whether the Prolog, Assault or
 * Bladefury mission is completed. Locking greys the button, swaps its Toggle or Button for a fresh
 * Button whose only listener is the lock toast, and deactivates the listed objects. The swap runs
 * over several frames in a coroutine, but the locked flag is set at once, so isLocked is already
 * true during Awake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ButtonLocker : MonoBehaviour {

    [SerializeField]private ButtonLockType lockType;
    [SerializeField]private Material grayScaleShader;
    [SerializeField]private Image image;
    [SerializeField]private GameObject[] objectsToDisable;

    private bool locked = false;
    /// <summary>
    /// Types with no case here are never locked.
    /// </summary>
    private void Awake() {
        switch (lockType)
        {
            case ButtonLockType.PROLOG_STAGE:
                if (!Singleton<UserProgressManager>.Instance.IsMissionCompleted(LevelsProgressManager.MissionIndex.Prolog))
                {
                    lockButton();
                }
                break;
            case ButtonLockType.FIRST_MISSION_STAGE:
                if (!Singleton<UserProgressManager>.Instance.IsMissionCompleted(LevelsProgressManager.MissionIndex.Assault))
                {
                    lockButton();
                }
                break;
            case ButtonLockType.SECOND_MISSION_STAGE:
                if (!Singleton<UserProgressManager>.Instance.IsMissionCompleted(LevelsProgressManager.MissionIndex.Bladefury))
                {
                    lockButton();
                }
                break;
        }

    }

    private void lockButton(){
        locked = true;
        StartCoroutine(this.lockButtonRoutine());
    }

    public bool isLocked(){
        return locked;
    }

    /// <summary>
    /// Replaces the interactive component, so every click handler set up in the editor is lost and
    /// only showLockMessage remains.
    /// </summary>
    private IEnumerator lockButtonRoutine(){

        if (image != null)
            image.material = this.grayScaleShader;

        // Waits two frames before touching components.
        yield return null;
        yield return null;

        if (GetComponent<Toggle>()){
            Destroy(GetComponent<Toggle>());
            // Destroy takes effect at the end of the frame, so this yield lets the old component
            // go before the replacement Button is added.
            yield return null;
        }

        if (GetComponent<Button>()){
            Destroy(GetComponent<Button>());
            yield return null;
        }

        Button b = this.gameObject.AddComponent<Button>();
        b.onClick.AddListener(this.showLockMessage);

       
        // Each entry must be non-null, since SetActive is called on it directly.
        if (objectsToDisable != null) {
            foreach (GameObject g in objectsToDisable) {
                g.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows a toast naming the mission to complete; lock types without a case here show nothing.
    /// </summary>
    private void showLockMessage(){
        
        switch (this.lockType)
        {
            case ButtonLockType.PROLOG_STAGE:
                ToastMessageManager.showMessage("locked\nComplete \"Prolog\" first");
                break;
            case ButtonLockType.FIRST_MISSION_STAGE:
                ToastMessageManager.showMessage("locked\nComplete \"The Assault\" mission");
                break;
            case ButtonLockType.SECOND_MISSION_STAGE:
                ToastMessageManager.showMessage("locked\nComplete \"The Bladefury\" mission");
                break;
        }
    }
}

using UnityEngine;

/*
  * Animates the balcony object leaving after a timeout, except in the first round
  */
public class BalconyController : MonoBehaviour {

    [SerializeField] private Animator animator;

    [SerializeField] private float timeout;

    void FixedUpdate()
    {
        // Before the level has run for timeout seconds nothing happens.
        if (Time.timeSinceLevelLoad > timeout)
        {
            if (SingleplayerGameController.getInstance() == null || SingleplayerGameController.getInstance().getCurrentRound() != 1)
            {
                animator.SetTrigger("out");
                // Disabling the component makes the trigger fire only once.
                enabled = false;
            }
        }
    }
}

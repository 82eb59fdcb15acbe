/*
 * Once round time passes the timeout and the preview has been shown, fires the animator's "out"
 * trigger once and disables itself.
 */
using UnityEngine;

public class mBalconyController : MonoBehaviour
{
  [SerializeField]
  Animator animator;

  [SerializeField]
  float timeout;
  void FixedUpdate()
  {
    if (GameTimeController.instance.getCurrentRoundTime() > timeout && MainGameController.instance.previewShown)
    {
      animator.SetTrigger("out");
      enabled = false;
    }
  }
}

/*
 * Relays an animation event on its own object to the transition controller.
 */
using UnityEngine;

public class SceneTransitionHiderController : MonoBehaviour {

    [SerializeField]
    private SceneTransitionAnimationController controller;

    public void animationEnded() {
        controller.animationEnded();
    }
}

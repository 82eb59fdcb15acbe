/*
 * Relays the OnOpen and OnOpenFinal calls unchanged to the linked locked-capsule visualization
 * controller.
 */
using UnityEngine;

public class CapsuleOpening : MonoBehaviour
{
    [SerializeField]
    LockedCapsuleVisualizationController capsule = null;

    public void OnOpen()
    {
        capsule.OnOpen();
    }

    public void OnOpenFinal()
    {
        capsule.OnOpenFinal();
    }
}

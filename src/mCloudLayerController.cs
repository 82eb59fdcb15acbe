using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controller of Clouds from background on post-match/main_menu screen
/// </summary>
public class mCloudLayerController : MonoBehaviour {

    [SerializeField] private float repeatSize;
    /// <summary>
    /// Script in unity allow change speed of backround clouds
    /// </summary>
    [SerializeField] private float speed;

    /// <summary>
    /// Runs in FixedUpdate, so the speed is scaled by the fixed step, not by the frame time.
    /// </summary>
    void FixedUpdate()
    {
        transform.position = new Vector3(transform.position.x + speed * Time.fixedDeltaTime, transform.position.y, 0);
        // Jumps back by exactly repeatSize once x goes past it, so the loop is seamless only when
        // the art repeats every repeatSize units. The z value is always forced to 0.
        if (transform.position.x > repeatSize)
        {
            transform.position = new Vector3(transform.position.x - repeatSize, transform.position.y, 0);
        }
    }
}

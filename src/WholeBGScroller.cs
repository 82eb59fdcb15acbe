using UnityEngine;

/*
 * Placed at the camera's height on start, optionally at a random x position
 */
public class WholeBGScroller : MonoBehaviour {

    public bool randomizeX;

    void Start()
    {
        if (randomizeX)
        {
            // A random start between -300 and 300 makes the background vary from run to run.
            transform.position = new Vector3(UnityEngine.Random.Range(-300.0f, 300.0f), transform.position.y, 0);
        }
        transform.position = new Vector3(transform.position.x, CameraController.instance.gameObject.transform.position.y, 0);
    }
}

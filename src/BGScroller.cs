/*
 * Moves this background sideways by a fraction of the camera's horizontal movement, for parallax,
 * and rescales it to match the camera's orthographic size. Start picks a camera and changeCamera
 * subscribes move to CameraController.instance.onChange, so the work runs only when that event
 * fires, not every frame. Each move shifts the background, pulls it back near the camera, then
 * rescales it.
 */
using UnityEngine; 
 
public class BGScroller : MonoBehaviour { 
	 
	public float scrollSpeed;
    public float scrollSpeedY;
    public GameObject target;
    public float offset;
    private float lastPosition;
    private float lastCameraSize;
    private Camera targetCamera;
    public float diff;
    
	// Use this for initialization 
	void Start () {
        if(target == null) {
            target = FindObjectOfType<Camera>().gameObject;
        }
        lastPosition = target.transform.position.x;
        changeCamera(target);

    }

    /// <summary>
    /// Needs CameraController.instance to exist, and the object passed in must have a Camera,
    /// because checkScale reads its orthographicSize.
    /// </summary>
    public void changeCamera(GameObject trget) {
        target = trget;
        targetCamera = trget.GetComponent<Camera>();
        CameraController.instance.onChange += move;
    }

    void move () {
        float toMove = (target.transform.position.x - lastPosition);
        // Example: the camera moves 2 units and scrollSpeed is 0.5, so the background moves 1 unit
        // and seems to drift back 1 unit against the camera.
        toMove *= scrollSpeed;
        transform.position = new Vector3(transform.transform.position.x + toMove, transform.position.y, transform.position.z);
        lastPosition = target.transform.position.x;
        checkOffset();
        checkScale();
    }

    private void checkScale() {
        if(lastCameraSize != targetCamera.orthographicSize) {
            lastCameraSize = targetCamera.orthographicSize;
            // Size 15 gives scale 1 and size 30 gives scale 2. lastCameraSize starts at 0, so the
            // first call sets the scale unless the size is also 0.
            float scale = targetCamera.orthographicSize / 15;
            transform.localScale = new Vector3(scale,scale,1);
        }
    }

    private void checkOffset() {
        diff = transform.position.x - target.transform.position.x;
        // Dividing by the scale measures the distance in the background's own unscaled units,
        // which are the units offset is compared in.
        diff = diff / transform.localScale.x;
        if (diff > offset) {
            // C# float % keeps the dividend's sign. With offset 10, a diff of 23 puts the
            // background 3 units right of the camera, and a diff of -23 puts it 3 units left.
            transform.position = new Vector3(target.transform.position.x + (diff % offset), transform.position.y, transform.position.z);
        }else if(diff < -offset) {
            transform.position = new Vector3(target.transform.position.x + (diff % offset), transform.position.y, transform.position.z);
        }
    }
} 

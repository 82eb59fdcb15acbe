using UnityEngine;

/*
 * Controls movement of background layers
 * Movement consists of two types of movements:
 * First type corressponds to parallax scrolling: Layer reacts to the movement of main camera and outer factors (scene's general movement)
 * Small values of camera and movement speed results in more omnidirectional, or more round scrolling of the layers
 * Good to use for far layers and layers with great height
 * 
 * Second type corressponds to the rewind of the backgrounds theme: the object goes through its width and comes back to the starting spot
 * Other prefabs that are located around this position should be views as a continuation of it
 */
public class BackgroundLayerController : MonoBehaviour {

	[SerializeField] private float movementSpeed; // scene's general movement - affects in both Type of Movement, should be the same to all layers in one scene
	[SerializeField] private float cameraFollowSpeed; // speed of camera following => affects the degree of diversity of x and y movement
    [SerializeField] private float cycleWidth; // used in second type of movement - controls teleportation of object

    private Transform /*Camera*/ target;
    private float lastTargetPosition;

    // Use this for initialization
    private void Start () {
        setNewTarget(CameraController.instance.gameObject.transform);
    }

    private void setNewTarget(Transform target)
    {
    	this.target = target;
    	lastTargetPosition = target.position.x;
        CameraController.instance.onChange += cameraUpdate;
    }
    	
    	
	private void cameraUpdate() {
		// Only the x movement since the last camera update counts, so vertical camera motion never
		// moves the layer.
		float delta = target.position.x - lastTargetPosition;
		if (delta != 0) {
			// A factor of 1 keeps the layer fixed on screen and 0 leaves it fixed in the world;
			// for example a camera step of 2 with a factor of 0.5 moves the layer by 1.
			delta *= cameraFollowSpeed;
			transform.position = new Vector3(transform.position.x + delta,  transform.position.y, 0);
			// The stored position is updated only when it changed, so the next delta is measured
			// from this frame.
			lastTargetPosition = target.position.x;
			checkOffset();
		}
        if (movementSpeed != 0)
        {
            // This drift uses Time.deltaTime because the camera raises onChange from LateUpdate
            // once per rendered frame.
            transform.position = new Vector3(transform.position.x + movementSpeed * Time.deltaTime, transform.position.y, 0);
            checkOffset();
        }
	}
	
	/// <summary>
	/// Keeps the layer within one cycleWidth of the camera by jumping whole widths; with width 20
	/// and an offset of 45 it jumps twice, to an offset of 5.
	/// </summary>
	private void checkOffset () {
		float offset = transform.position.x - target.position.x;
		// A cycleWidth of zero or less keeps these loops from ever ending, so it has to be
		// positive.
		while (offset > cycleWidth) {
			transform.position = new Vector3(transform.position.x - cycleWidth, transform.position.y, transform.position.z);
			offset = transform.position.x - target.position.x;
		}
		while (offset < -cycleWidth) {
			transform.position = new Vector3(transform.position.x + cycleWidth, transform.position.y, transform.position.z);
			offset = transform.position.x - target.position.x;
		}
	}
}

using UnityEngine;

/*
 * Class that is added to lever that controls bridges
 * Manages states of animation and bridge movement that is caused by the object
 * Allows to raise levers in group (if one of the group's members is enabled - it prevents movement of the corrresponding bridge)
 */
public class BridgeLeverController : MonoBehaviour {

	[SerializeField] private BridgeController bridge; // bridge to control
    [SerializeField] private BridgeLeverController[] group; // Other levers to check for dependance
    
    private Animator animator;

    private float lastContactTime;
    private bool isOn;
    
    private const float TRIGGER_TIMEOUT = 0.25f; // Some delay between the stimuli and reaction

    protected void Awake()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    private void Update () {
		checkTrigger();
	}

	private void setState(bool on) {
		// Repeated calls with the same state do nothing, so the animation and the bridge are
		// touched only on real changes.
		if (isOn == on) {
            return;
        }
		animator.SetBool("on", on);
		isOn = on;
		// Switching off leaves the bridge raised while any lever in the group is still on;
		// switching on always drives the bridge.
		if (!on && group.Length > 0) {
			foreach (BridgeLeverController leverController in group) {
				if (leverController.isOn) {
					return;
				}
			}
		}
        bridge.setState(on);
	}

    /// <summary>
    /// Every frame of contact renews the timestamp, so the lever stays on while anything remains
    /// inside it.
    /// </summary>
    private void OnTriggerStay2D()
    {
        setState(true);
		lastContactTime = Time.timeSinceLevelLoad;
    }
    
    // Checks that the event of touching the object is still occurring
    // If not the object returns to default state after Timeout
    private void checkTrigger()
    {
        // The lever turns off 0.25 seconds after the last contact, which absorbs short gaps in
        // trigger contact.
        if (isOn && Time.timeSinceLevelLoad > (lastContactTime + TRIGGER_TIMEOUT)) {
            setState(false);
        }
    }
}

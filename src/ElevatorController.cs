using UnityEngine;

/*
  * Used by the object that goes up and down in a complete cycle 
  * Made not with rigidbodies to avoid problems with movement of the player characters
  * Uses vertical axis to set the range of movement
  * It stops for a while on the top, then goes down and stops for a while at the bottom
  */
public class ElevatorController : MonoBehaviour {

	[SerializeField] private float topPosition;
	[SerializeField] private float bottomPosition;
	[SerializeField] private float speed;
    [SerializeField] private float waitTime;

    private float distance; // distance covered during movement
    private float travelTime; // time for covering movement distance witout stopping
    private float travelCycleTime; // time to make 2 complete travels and 2 stops
    
    private void Awake(){
		// The cycle is computed once here, so editing these fields at runtime has no effect.
		distance = Mathf.Abs(topPosition - bottomPosition);
		// A speed of zero makes travelTime infinite or NaN, so the speed has to be positive.
		travelTime = distance / speed;
		// For example a distance of 10 at speed 5 with a wait of 1 gives a cycle of (2 + 1) * 2 =
		// 6 seconds.
		travelCycleTime = (travelTime + waitTime) * 2;
	}

	private void FixedUpdate () { 
		// Position follows round time rather than accumulating steps, so every elevator is in
		// phase and restarts from the bottom each round.
		float currentLongTime = GameTimeController.instance.getCurrentRoundTime() % travelCycleTime; // current time in terms of movement
		if (currentLongTime < travelTime) { // goes to top
			transform.position = new Vector3(transform.position.x, Mathf.Lerp(bottomPosition, topPosition, (currentLongTime / travelTime)), 0); // set position in terms of timing
		} else if (currentLongTime < travelTime + waitTime) { // stop on top for a while
			if (transform.position.y != topPosition) {
				transform.position = new Vector3(transform.position.x, topPosition, 0);
			}
		} else if (currentLongTime < travelTime + travelTime + waitTime) { // go to bottom
			transform.position = new Vector3(transform.position.x, Mathf.Lerp(topPosition, bottomPosition, (currentLongTime - travelTime - waitTime) / travelTime), 0);				
		} else { // stop at the bottom
			if (transform.position.y != bottomPosition) {
				transform.position = new Vector3(transform.position.x, bottomPosition, 0);
			}
		}
	}
}

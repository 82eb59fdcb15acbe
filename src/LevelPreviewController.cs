using UnityEngine;

/*
 * Controls icon that is used to preview level's objectives and important milestones
 * Is placed somewhere off the camera sight and when preview should begin the object starts to fly somwhere along the level's width checking specified spots for objectives
 * If there is a special objective at the particular location, the description of the objective is shown on the screen HUD
 * Destinations are sequential, so the object first checks closest spot, then the next and so on
 * Movement is made by horizontal translation
 */
public class LevelPreviewController : MonoBehaviour {
	public static LevelPreviewController instance;

	[SerializeField] private float[] levelPreviewCoordinates; // sequential x-axis destinations
	private int currentPreviewIndex; // for reference
	private bool previewing; // animation state
	private bool showingObjective; // is the HUD visible
	private System.Action endedAction; // Used if additional actions are needed when animation is over and the player is prepared to start the game

	private const float MAX_SPEED = 17f;
	private const float SPEEDING_DISTANCE = 16f;
	private float currentSpeed;

	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	// Update is called once per frame
	protected void Update () {
		if (previewing) {
			checkObjective();
			calculateSpeed();
			if (getCurrentDestination() > transform.position.x) {
				moveRight();
			} else {
				moveLeft();
			}
		}
	}

	void checkObjective()
	{
		// The objective panel is hidden as the icon slows down near its last stop.
		if (showingObjective && isFinalDestination() && getCurrentDistanceToDestination() < SPEEDING_DISTANCE)
		{
			objectiveOut();
		}
	}

	void calculateSpeed()
	{
		// The speed ramps down near the destination and up just after leaving the previous one,
		// between 1.5 and 17 over 16 units.
		if (getCurrentDistanceToDestination() < SPEEDING_DISTANCE)
		{
			currentSpeed = Mathf.Lerp(1.5f, MAX_SPEED, getCurrentDistanceToDestination()/SPEEDING_DISTANCE);
		} else if (getCurrentDistanceTraveled() < SPEEDING_DISTANCE)
		{
			currentSpeed = Mathf.Lerp(1.5f, MAX_SPEED, getCurrentDistanceTraveled()/SPEEDING_DISTANCE);
		}
	}

	// Moves preview icon right to next objective
	void moveRight() {
		setNewX(transform.position.x + currentSpeed * Time.deltaTime);
		if (transform.position.x >= getCurrentDestination()) {
			setNewX(getCurrentDestination());
			// Reaching a point moves on to the next one, and the speed restarts from zero.
			setCurrentPreviewIndex(currentPreviewIndex + 1);
		}
	}

	// Moves preview icon left to next objective
	void moveLeft() {
		setNewX(transform.position.x - currentSpeed * Time.deltaTime);
		if (transform.position.x <= getCurrentDestination()) {
			setNewX(getCurrentDestination());
			setCurrentPreviewIndex(currentPreviewIndex + 1);
		}
	}

	void setNewX(float x) {
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
	}

	float getCurrentDestination () {
		return levelPreviewCoordinates[currentPreviewIndex];
	}

	float getPreviousDestination() {
		return levelPreviewCoordinates[currentPreviewIndex - 1];
	}

	float getCurrentDistanceToDestination() {
		return Mathf.Abs(transform.position.x - getCurrentDestination());
	}

	float getCurrentDistanceTraveled() {
		return Mathf.Abs(transform.position.x - getPreviousDestination());
	}

	bool isFinalDestination() {
		if (currentPreviewIndex >= levelPreviewCoordinates.Length - 1) {
			return true;
		}
		return false;
	}

	public void showPreview(System.Action endedAction) {
		// Points outside the camera bounds are clamped permanently in the serialized array.
		recalculateCoordinates();
		UiManager.getInstance().togglePreviewPanel(true);
		this.endedAction = endedAction;
		// The icon starts at point 0 and moves on to point 1 right away.
		setCurrentPreviewIndex(0);
		setNewX(levelPreviewCoordinates[0]);
		previewing = true;
		// The objective appears 1.5 seconds after the preview starts.
		Invoke("objectiveIn", 1.5f);
	}

	void objectiveIn() {
		showingObjective = true;
		UiManager.getInstance().showObjective();
	}
	
	void objectiveOut() {
		if (showingObjective) {
			showingObjective = false;
			UiManager.getInstance().hideObjective();
		}
	}

	// Check if it is not the last destination and moves to the next one
	void setCurrentPreviewIndex(int index) {
		currentSpeed = 0;
		currentPreviewIndex = index;
		// Past the last point the preview ends; endedAction must not be null here.
		if (index >= levelPreviewCoordinates.Length) {
			endedAction();
			UiManager.getInstance().togglePreviewPanel(false);
			previewing = false;
		}
	}

	// if level's background is too small, destinations should be inside the camera bounds
	void recalculateCoordinates() {
		for (int i = 0; i < levelPreviewCoordinates.Length; i++) {
			if (levelPreviewCoordinates[i] < CameraController.instance.getLeftBound()) {
				levelPreviewCoordinates[i] = CameraController.instance.getLeftBound();
			}else if (levelPreviewCoordinates[i] > CameraController.instance.getRightBound()) {
				levelPreviewCoordinates[i] = CameraController.instance.getRightBound();
			}
		}
	}
}

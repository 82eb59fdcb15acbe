using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * Controls movement of main camera
 * Main camera is used to show game world to user
 * Follows the target or stays
 * Also makes camera shake
 * Adapts to screen ratio
 */
public class CameraController : MonoBehaviour {
	public static CameraController instance; 	
	
	private Transform followTarget; // GameObject that should be followed by the camera (use only if camera is not smooth)

    [SerializeField] private float leftBound; // bombers cannot flew further (x axis)
	[SerializeField] private float rightBound; // check for the number above
	private Camera cam;
	private bool smooth; // should follow target, or stay on the position
	
	private float offsetX; // for now - for camera shake
    private float offsetY;

    private Vector3 positionHolder; // used for prenormal calculations

	private const float smoothFollowLerp = 0.8f;

    private bool stopFollowing;

    public event Action onChange; // refresh subscription, used by background layers

    // Makes the controller statically available and initializes variables 
    protected virtual void Awake () {
		// The most recently woken camera becomes the shared instance.
		instance = this;
        cam = GetComponent<Camera>();
		// This runs once only; running it again would shrink the bounds a second time.
		recalculateBounds();
		positionHolder = transform.position;
        checkBounds();
    }

    void Start()
    {
        checkBounds();
        TutorialManager.Instance.SetTutorialCamera(GetComponent<Camera>());
        // A negative near plane keeps objects placed in front of the camera visible.
        cam.nearClipPlane = -1000;
    }
    // Recalculate left and right movement positions
    private void recalculateBounds()
    {
		float ratio = ((float)Screen.width) / ((float)Screen.height); // current screen ratio
		float camWidth = ratio * cam.orthographicSize; // visible width taking current ratio and screen proportions into account
		// Bounds hold camera centre limits; for example with aspect 1.6 and size 10, a left edge
		// of 0 becomes 16.
		leftBound += camWidth; // visible crop shouldn't reveal some osbtacles so we move bound accordingly
		rightBound -= camWidth;
    }

    // used by skirmish camera to follow the planes
    public void setFollowTarget(Transform target)
    {
        // After realtimeChangePosition this call has no effect, while the smooth setter still
        // works.
        if (stopFollowing)
        {
            return;
        }
        followTarget = target;
    }
    // used by skirmish camera to follow the planes
    public void setSmoothFollowTarget(Transform target)
    {
        followTarget = target;
        smooth = true;
    }
	
	void LateUpdate () {
		// Shake is calculated before following so setPosition uses the current offsets.
		if (shaking) {
			calculateShake();
		}
		if (followTarget != null) {
			if (smooth) {
				smoothFollow();
			} else {
				follow();
			}
		}
        // Clamping runs every frame whether or not there is a target.
        checkBounds();
        // Listeners are notified after the final position is set, so background layers read the
        // clamped position.
        if (onChange != null)
        {
            onChange();
        }
	}
	
	void follow() {
		positionHolder.x = followTarget.position.x;
		setPosition();
	}

	void smoothFollow() {
		// This lerp factor depends on frame time, so the camera eases toward the target and never
		// quite reaches it.
		positionHolder.x = Mathf.Lerp(transform.position.x, followTarget.position.x, smoothFollowLerp * Time.deltaTime);
		setPosition();
	}

	void checkBounds () {
		if (transform.position.x < leftBound) {
			positionHolder.x = leftBound;
			setPosition();
		} else if (transform.position.x > rightBound) {
			positionHolder.x = rightBound;
			setPosition();
		}
	}

	void setPosition() {
		if (shaking) {
			// The shake offset is added on top of the held position, and the held position itself
			// is never shaken.
			transform.position = new Vector3(positionHolder.x + offsetX, positionHolder.y + offsetY, positionHolder.z);
		} else {
			transform.position = positionHolder;
		}
	}

    /// <summary>
    /// Gets left limit of camera movement
    /// </summary>
    public float getLeftBound()
    {
        return leftBound;
    }

    /// <summary>
    /// Sets right limit of camera movement
    /// </summary>
    public void setRightBound(float x)
    {
        rightBound = x;
        float ratio = ((float)Screen.width) / ((float)Screen.height); // current screen ratio
        float camWidth = ratio * cam.orthographicSize; // visible width taking current ratio and screen proportions into account
        // The camera half width is taken off so the right edge of the view lands at x.
        rightBound -= camWidth;
    }

    /// <summary>
    /// Gets right limit of camera movement
    /// </summary>
    public float getRightBound()
    {
        return rightBound;
    }

	public float getTopBound(){
		return transform.position.y + cam.orthographicSize;
	}

    /// <summary>
    /// Following stops for good and the target is clamped to the bounds before the pan.
    /// </summary>
    public void realtimeChangePosition(float position)
    {
        followTarget = null;
        stopFollowing = true;
        if (position < leftBound)
        {
            position = leftBound;
        } else if (position > rightBound)
        {
            position = rightBound;
        }
        StartCoroutine(realtimeChangePositionRoutine(position));
    }

    private IEnumerator realtimeChangePositionRoutine(float position)
    {
        float startPos = transform.position.x;
        float time = 0;
        while (time < 1.5f)
        {
            yield return null;
            // Unscaled time lets the 1.5 second pan run even when the game is paused.
            time += Time.unscaledDeltaTime;
            transform.position = new Vector3(Mathf.Lerp(startPos, position, time / 1.5f), transform.position.y, transform.position.z);
        }
    }

    [SerializeField] private AnimationCurve previewcurve;

    public void showSkirmishPreview(Action onEnd)
    {
        StartCoroutine(skirmishPreviewRoutine(onEnd));
    }

    private IEnumerator skirmishPreviewRoutine(Action onEnd)
    {
        // The host sweeps from left to right and the other side sweeps from right to left.
        bool attacker = ConnectionController.getInstance().isHost();
        float startPos;
        if (ConnectionController.getInstance().isHost())
        {
            startPos = leftBound;
        }else
        {
            startPos = rightBound;
        }
        transform.position = new Vector3(startPos, transform.position.y, transform.position.z);
        float time = 0;
        // The outward sweep lasts 4 seconds and the return lasts 6, with a half second pause
        // between them.
        while (time <= 4f)
        {
            transform.position = new Vector3(Mathf.Lerp(startPos, (attacker ? rightBound : leftBound), previewcurve.Evaluate(time / 4f)), transform.position.y, transform.position.z);
            yield return new WaitForFixedUpdate();
            time += Time.fixedDeltaTime;
        }
        yield return new WaitForSeconds(0.5f);
        time = 0;
        while (time <= 6f)
        {
            transform.position = new Vector3(Mathf.Lerp((attacker ? rightBound : leftBound), startPos, previewcurve.Evaluate(time / 6f)), transform.position.y, transform.position.z);
            yield return new WaitForFixedUpdate();
            time += Time.fixedDeltaTime;
        }
        // onEnd is called only after the camera is back at its starting edge.
        onEnd();
    }

    private bool shouldSlowDown()
    {
        if (ConnectionController.getInstance().isHost())
        {
            if (transform.position.x >= rightBound - 30)
            {
                return true;
            }
        }
        if (!ConnectionController.getInstance().isHost())
        {
            if (transform.position.x <= leftBound + 30)
            {
                return true;
            }
        }
        return false;
    }

    private bool shaking;
    private float shakeTime;
    private float shakeStrength;
    private bool shakeDirectionRight;

    public void cameraShake(float str, Vector3 where, float time)
    {
        // A weaker shake never replaces a stronger one that is still running.
        if (shaking && str < shakeStrength)
        {
            return;
        }
        shaking = true;
        shakeTime = time;
        shakeStrength = str;
        float delta = Mathf.Abs(where.x - gameObject.transform.position.x);
        // Shake strength falls off with distance beyond 10; a source 20 away gives half the
        // strength.
        if (delta > 10)
        {
            shakeStrength = shakeStrength * (10 / delta);
        }
    }

    private void calculateShake()
    {
        shakeTime -= Time.unscaledDeltaTime;
        // Strength fades over the last second because Lerp clamps its factor to 0 to 1.
        float realStr = Mathf.Lerp(0, shakeStrength, shakeTime); 
        if (shakeDirectionRight)
        {
            offsetX += realStr * Time.unscaledDeltaTime * 25f;
            offsetY += realStr * Time.unscaledDeltaTime * 120;
            // Direction switches when x reaches the current strength, and y simply follows at a
            // larger rate.
            if (offsetX >= realStr)
            {
                shakeDirectionRight = !shakeDirectionRight;
            }
        }
        else
        {
            offsetX -= realStr * Time.unscaledDeltaTime * 25f;
            offsetY -= realStr * Time.unscaledDeltaTime * 120;
            if (offsetX <= -realStr)
            {
                shakeDirectionRight = !shakeDirectionRight;
            }
        }
        // The offsets are not reset when shaking ends, but setPosition ignores them from then on.
        if (shakeTime <= 0)
        {
            shaking = false;
        }
    }
}

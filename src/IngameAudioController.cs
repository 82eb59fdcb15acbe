/*
 * Switches an audio source on and off. It turns the source off on a timescale change while
 * GameTimeController reports pause. When checkDistance is set, it also turns the source off while
 * the camera is more than maxDistance away on x.
 */
using UnityEngine;

public class IngameAudioController : MonoBehaviour
{
	[SerializeField]
	private AudioSource audioSource;

	[SerializeField]
	private bool checkDistance;
	[SerializeField]
	private float maxDistance;

	private void Reset()
	{
		audioSource = GetComponent<AudioSource>();
	}

	private void timeScaleChanged()
	{
		if (GameTimeController.instance.isPaused())
		{
			audioSource.enabled = false;
		}
		else
		{
			audioSource.enabled = true;
		}
	}

	private void FixedUpdate()
	{
		if (checkDistance)
		{
			bool shouldEnable = Mathf.Abs(CameraController.instance.transform.position.x - transform.position.x) > maxDistance;

			// Writes only when the state has to change; with maxDistance 10, a camera 12 units
			// away disables the source.
			if (shouldEnable == audioSource.enabled)
			{
				audioSource.enabled = !shouldEnable;
			}
		}
	}

	void Start()
	{
		GameTimeController.onTimescaleChanged += timeScaleChanged;
	}

	void OnDestroy()
	{
		GameTimeController.onTimescaleChanged -= timeScaleChanged;
	}
}

/*
 * Base for tutorial stages, tracking an active flag; deactivating a stage hides the arrow and
 * releases the manager.
 */
using UnityEngine;

public abstract class TutorialStage : MonoBehaviour
{
	bool active = false;

	public virtual void Activate()
	{
		active = true;
	}

	public virtual void Deactivate()
	{
		active = false;
        TutorialArrow.Instance.Hide();
		Release();
	}

	protected void Release()
	{
		TutorialManager.Instance.Release();
	}

	public bool isActive()
	{
		return active;
	}
}

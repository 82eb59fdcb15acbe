/*
 * Applies a CapsuleType's look to a capsule display. Set stores the type, swaps the whole-capsule
 * sprite and calls the virtual SetColor, which copies the laser material, background sprite and
 * particle colour; subclasses extend both hooks. A preset type, when assigned, is applied in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class CapsuleSimple : MonoBehaviour {
	[SerializeField] private LineRenderer laserRenderer;
	[SerializeField] private Canvas backgroundCanvas;
	[SerializeField] protected Image backgroundImage;
	[SerializeField] private ParticleSystem passiveParticleSystem;
	[SerializeField] private CapsuleType presetCapsuleType;
	[SerializeField] private Image wholeCapsuleImage;

	protected CapsuleType capsuleType{ get; private set; }

	private void Awake () {
		if (presetCapsuleType != null) {
			Set (presetCapsuleType);
		}
	}

	void Start () {
		if (backgroundCanvas != null) {
			backgroundCanvas.sortingLayerName = "UI2";
		}
	}

	public virtual void Set (CapsuleType type) {
		this.capsuleType = type;
		if (wholeCapsuleImage != null) {
			wholeCapsuleImage.sprite = type.WholeCapsuleSprite;
		}
		SetColor ();
	}

	/// <summary>
	/// Reads capsuleType, so it must run only after Set has assigned it.
	/// </summary>
	protected virtual void SetColor () {	
		if (laserRenderer != null) {
			laserRenderer.material = capsuleType.LaserMaterial;
		}
		if (backgroundImage != null) {
			backgroundImage.sprite = capsuleType.BackgroundTexture;
		}
		passiveParticleSystem.startColor = capsuleType.ParticleColor;
	}
}

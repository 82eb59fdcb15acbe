/*
 * Gives each unit its own band of sprite sorting orders so units draw in a stable order over each
 * other, using a counter shared by all instances. At final death it moves the unit's sprites to
 * the ground layer.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class mUnitSpritesLayerController : MonoBehaviour {

	/// <summary>
	/// Starts at short.MinValue, the lowest sorting order, so the whole range of sorting orders
	/// below zero is used before the counter reaches positive values.
	/// </summary>
	static int index = short.MinValue;

	[SerializeField]
	private bool playerUnit;

	[SerializeField]
	private bool playerClone;

	bool isLocalPlayer;
	int localIndex = 0;

	void Start () {
		if(playerUnit) {
			checkPlayer();
		}
		setChildrenIndexes(transform);
		// Reserves the band: the shared counter advances by the number of renderers just set.
		index += localIndex;
	}

	void setChildrenIndexes(Transform parent) {
		foreach(Transform child in parent) {
			// The recursion covers all descendants but not this object's own renderer.
			setChildrenIndexes(child);
			SpriteRenderer renderer = child.gameObject.GetComponent<SpriteRenderer>();
			ParticleSystem particle = child.gameObject.GetComponent<ParticleSystem>();

			if(renderer != null) {
				setOrder(renderer);
			}

			if(particle != null) {
				Renderer particleRenderer = particle.GetComponent<Renderer>();
				setOrder(particleRenderer);
			}
		}
	}

	void setOrder(Renderer rnd) {
		if(playerUnit) {
			rnd.sortingLayerName = "PlayerEnemy1";
			// Each order is shifted by the current counter, not by a step per renderer. Example:
			// with the counter at -32768, renderers with orders 0, 1 and 2 become -32768, -32767
			// and -32766, and the counter then moves to -32765; a player unit adds 8192 on top.
			rnd.sortingOrder += index + 8192;
		} else if(playerClone) {
			rnd.sortingLayerName = "Player1";
			rnd.sortingOrder += index;
		} else {
			rnd.sortingOrder += index;
		}

		localIndex++;
	}

	void checkPlayer() {
		isLocalPlayer = this.GetComponent<mNetworkBehaviour>().hasAuthority();
	}

	public virtual void onDieFinal() {
		setChildrenIndexesAfterDeath(transform);
		// Advances the counter again by the renderer count gathered in Start.
		index += localIndex;
	}

	public void onDie(bool showAnimation = true) {
	}

	void setChildrenIndexesAfterDeath(Transform parent) {
		foreach(Transform child in parent) {
			setChildrenIndexesAfterDeath(child);
			SpriteRenderer renderer = child.gameObject.GetComponent<SpriteRenderer>();
			ParticleSystem particle = child.gameObject.GetComponent<ParticleSystem>();

			if(renderer != null) {
				renderer.sortingLayerName = "Ground1";
			}

			if(particle != null) {
				Renderer particleRenderer = particle.GetComponent<Renderer>();
				particleRenderer.sortingLayerName = "Ground1";
			}
		}
	}
}

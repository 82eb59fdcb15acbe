/*
 * Pairs a scene object with an integer id and an equipment flag.
 */
using UnityEngine;

public class SlotGO {
	public GameObject GO;

	public int ID;

	public bool Equipment;

	public SlotGO(GameObject go, int id, bool equipment) {
		GO = go;
		ID = id;
		Equipment = equipment;
	}
}

/*
 * Spawns this slot's configured unit through the multiplayer game controller, places it beside the
 * slot and keeps its movement inside a horizontal band around the slot.
 */
using System;
using UnityEngine;

public class BaseSlot : MonoBehaviour
{
  [SerializeField]
  int slotID;
  [SerializeField]
  bool equipmentSlot;

  [SerializeField]
  float minX;

  [SerializeField]
  float maxX;

  public int SlotID
  {
    get
    {
      return slotID;
    }
  }
  
  void OnDrawGizmosSelected()
  {
    Gizmos.color = Color.yellow;
    // The 2×5×1 box is raised 2.5 units so its bottom edge rests on the slot position.
    Gizmos.DrawWireCube(transform.position + (new Vector3(0, 2.5f, 0)),  new Vector3(2,5,1));
  }

  public enum NetworkMessageType
  {
    Spawn
  }

  public void SpawnObject(Boolean local)
  {
    GameObject go = MultiplayerGameController.GetInstance().SpawnBaseSlot(slotID, equipmentSlot, transform, local);
    if (go != null)
    {
      go.transform.SetParent(transform.parent);
      IBaseMovement[] baseMovements = go.GetComponentsInChildren<IBaseMovement>(true);
      foreach (IBaseMovement baseMovement in baseMovements)
      {
        // Bounds are world x values offset from the slot. For example, a slot at x=10 with minX -3
        // and maxX 3 gives 7 to 13. Inactive children are included.
        baseMovement.setBounds(transform.position.x+minX, transform.position.x+maxX);
      }

    }
  }
}

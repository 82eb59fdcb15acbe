/*
 * On editor reset, zeroes the network ID of every child mNetworkBehaviour, inactive ones included,
 * so Awake assigns new ones.
 */
using UnityEngine;

public class IDResetter : MonoBehaviour {


  void Reset()
  {
    Debug.Log("Resetting network IDs");
    mNetworkBehaviour[] behaviours = GetComponentsInChildren<mNetworkBehaviour>(true);
    for (int i = 0; i < behaviours.Length; i++)
    {
      behaviours[i].setNetworkIdentity(0);
    }
  }
}

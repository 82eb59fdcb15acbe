/*
 * Moves the platform between its bottom and top heights on a fixed cycle taken from round time:
 * rise, wait at the top, descend, then wait at the bottom. The position depends only on round
 * time, so no movement state is kept between frames.
 */
using UnityEngine;

public class mElevatorController : MonoBehaviour {
  [SerializeField]
  float topPosition;
  [SerializeField]
  float bottomPosition;
  [SerializeField]
  float speed;
  [SerializeField]
  float waitTime;

  float distance;
  float travelTime;
  float travelCycleTime;

  void Awake()
  {
    distance = Mathf.Abs(topPosition - bottomPosition);
    travelTime = distance / speed;
    // For example, top 10, bottom 0, speed 2 and wait 1 give a travel time of 5 s and a cycle of
    // 12 s. A round time of 14 s then gives a cycle time of 2, so y is 4.
    travelCycleTime = (travelTime + waitTime) * 2;
  }

  void FixedUpdate()
  {
    float currentCycleTime = GameTimeController.instance.getCurrentRoundTime() % travelCycleTime;

    if (currentCycleTime < travelTime)
    {
      transform.position = new Vector3(transform.position.x, Mathf.Lerp(bottomPosition, topPosition, currentCycleTime / travelTime));
      return;
    }
    
    if (currentCycleTime < travelTime + waitTime)
    {
      if (transform.position.y != topPosition)
        transform.position = new Vector3(transform.position.x, topPosition);
      return;
    }

    if (currentCycleTime < travelTime + travelTime + waitTime)
    {
      transform.position = new Vector3(transform.position.x,
        Mathf.Lerp(topPosition, bottomPosition, (currentCycleTime - travelTime - waitTime) / travelTime));
      return;
    }


    if (transform.position.y != bottomPosition)
      transform.position = new Vector3(transform.position.x, bottomPosition);
  }
}

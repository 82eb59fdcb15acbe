/*
 * Heals every HealthCounter inside its trigger on each fixed step by applying negative damage, and
 * destroys the whole kit once its duration runs out. setLevel must run for any healing to happen,
 * because healing starts at 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class MedkitController : MonoBehaviour,IUnitLevelScalable
{
    [SerializeField]
    private float healingPerSecond = 0;
    float healing = 0;    
    [SerializeField]
    private float duration = 5;
    float currentDuration;
    [SerializeField]
    private GameObject durationBar = null;
    [SerializeField]
    private GameObject wholeKit = null;
    List<HealthCounter> enteredHeatlhCounters = new List<HealthCounter>();
    public void setLevel(int level)
    {
        // Grows 10% per level and truncates: 10 per second at level 3 gives 10 * 1.21 = 12.1,
        // stored as 12.
        healing = (int)(healingPerSecond * Mathf.Pow(1.1f, level - 1));
    }

    void Awake()
    {
        currentDuration = duration;
    }

    void FixedUpdate()
    {
        // Without a duration bar the countdown never runs, so the kit is never destroyed here.
        if (durationBar != null)
        {
            currentDuration -= Time.fixedDeltaTime;
            durationBar.transform.localScale = new Vector3(currentDuration / duration, 1, 1);
            if (currentDuration < 0)
            {
                Destroy(wholeKit);
            }
        }
        foreach (HealthCounter healthCounter in enteredHeatlhCounters)
        {
            // Skips counters whose objects were destroyed while still in the list.
            if (healthCounter != null)
            {
                healthCounter.getHit(-healing * Time.fixedDeltaTime, DamageType.Healing);
            }
        }
        
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        var hitted = other.gameObject.GetComponent<HealthCounter>();
        if (hitted != null)
        {
            enteredHeatlhCounters.Add(hitted);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        var hitted = other.gameObject.GetComponent<HealthCounter>();
        if (hitted != null)
        {
            enteredHeatlhCounters.Remove(hitted);
        }
    }
}

/*
 * Holds a value and calls a supplied synchronize action to push it, right after each setValue and
 * then again on a timer whose gap grows by syncIncreaseFactor after every push. The timer runs as
 * a coroutine on the parent behaviour and starts with the first change.
 */
using System;
using System.Collections;
using UnityEngine;

public class mSynchronizedValue<T>
{
    private T value;

    private bool synchronizing;
    private mNetworkBehaviour parent;
    private System.Action synchronize;
    private float firstSyncInterval;
    private float syncIncreaseFactor;
    private bool updateEveryChange;

    private float timeSinceLastSync;
    private float currentSyncInterval;

    public mSynchronizedValue(T value, mNetworkBehaviour parent, System.Action synchronize = null, float firstSyncInterval = 0.5f, float syncIncreaseFactor = 2, bool updateEveryChange = true)
    {
        this.value = value;
        this.parent = parent;
        this.synchronize = synchronize;
        this.firstSyncInterval = firstSyncInterval;
        this.syncIncreaseFactor = syncIncreaseFactor;
        this.updateEveryChange = updateEveryChange;

        synchronizing = false;
    }

    public T getValue()
    {
        return value;
    }

    /// <summary>
    /// Example with the defaults 0.5 and 2: the change is pushed at once, then again after gaps of
    /// 0.5, 1, 2 and 4 seconds, until the next setValue brings the gap back to 0.5.
    /// </summary>
    public void setValue(T value)
    {
        this.value = value;
        if (updateEveryChange)
        {
            syncValue();
        }
        if (!synchronizing)
        {
            startSyncing();
        }
        resetSyncInterval();
    }

    /// <summary>
    /// Changes the value without pushing it or resetting the gap; the next timed push carries it.
    /// </summary>
    public void updateValue(T value)
    {
        this.value = value;
    }

    private void syncValue()
    {
        synchronize();
        timeSinceLastSync = 0;
        currentSyncInterval *= syncIncreaseFactor;
        if (!synchronizing)
        {
            startSyncing();
        }
    }

    private void resetSyncInterval()
    {
        currentSyncInterval = firstSyncInterval;
    }

    private void startSyncing()
    {
        synchronizing = true;
        // Only a starting value: startSyncing is reached only from within setValue, which then
        // sets the gap to firstSyncInterval.
        currentSyncInterval = firstSyncInterval * 2048;
        parent.StartCoroutine(syncRoutine());
    }

    private IEnumerator syncRoutine()
    {
        while (synchronizing)
        {
            while (timeSinceLastSync < currentSyncInterval)
            {
                // Time.deltaTime follows the game time scale, so timed pushes slow down or stop
                // along with it.
                timeSinceLastSync += Time.deltaTime;
                yield return null;
            }
            syncValue();
            yield return null;
        }
    }

    public class mSynchronizingException : Exception
    {
        public mSynchronizingException(string message) : base(message)
        {
        }
    }
}

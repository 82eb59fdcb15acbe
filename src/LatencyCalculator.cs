/*
 * Estimates one-way latency between the two players with a ping exchange every two seconds. The
 * host's routine records the send time and sends its latest sample; the peer stores that sample,
 * blends it in and replies with an empty message, and the host halves the round trip to get a
 * fresh sample.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class LatencyCalculator  {
    

    private const float UPDATE_RATE = 2; //in s

    private bool running;

    private float lastLatency;
    /// <summary>
    /// Starting estimate of 80 ms, used until samples arrive.
    /// </summary>
    private float latency = 0.08f;

    private float lastUpdate;

    public LatencyCalculator()
    {
    }

    public IEnumerator latencyCalculatingRoutine()
    {
        running = true;
        lastLatency = latency;
        while (running) {

            lastUpdate = Time.realtimeSinceStartup;
            // The host's latest sample is sent along, so the peer's estimate follows the host's.
            ConnectionController.getInstance().SendMessageToOtherPlayer(false, mNetworkEventCode.REFRESH_LATENCY, BitConverter.GetBytes(lastLatency));
            yield return new WaitForSecondsRealtime(UPDATE_RATE);
        }
    }

    public void peerResponseReceived()
    {
        float time = Time.realtimeSinceStartup - lastUpdate;
        // A reply 0.2 s after the ping gives a 0.1 s sample; with an estimate of 0.08 the blend
        // gives 0.08 + 0.3 × 0.02 = 0.086.
        lastLatency  = time / 2;
        interpolateLatency();
    }

    public void stop()
    {
        running = false;
    }

    public void hostMessageReceived(byte[] data)
    {
        lastLatency = BitConverter.ToSingle(data, 0);
        interpolateLatency();
        ConnectionController.getInstance().SendMessageToOtherPlayer(false, mNetworkEventCode.REFRESH_LATENCY, new byte[]{});
    }

    private void interpolateLatency()
    {
        // Each sample moves the estimate 30% of the way toward it, smoothing out single slow
        // replies.
        latency = Mathf.Lerp(latency, lastLatency, 0.3f);
    }

    public int getLatencyInMs()
    {
        // Truncates, so 0.0869 s reports as 86.
        return (int)(latency * 1000);
    }
    
}

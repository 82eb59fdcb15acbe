/*
 * Drives the two cloning machines and the spawning of both players' units. Both start methods
 * store the host and peer unit ids, trigger both animators, wait a delay that grows with clone
 * count, then set the end flag. Only the host path then sends spawn messages for both units after
 * a further 0.1 s. Spawns go out as runnable messages through the multiplayer connection handler.
 * The left spawn place belongs to the host.
 */
using UnityEngine;
using System.Collections;

public class MultiplayerSpawnMachineController : MonoBehaviour
{
    [SerializeField]
    private GameObject spawnPlaceLeft, spawnPlaceRight;
    [SerializeField]
    private Animator animatorLeft, animatorRight;
    public static MultiplayerSpawnMachineController instance;

    /// <summary>
    /// unitId holds the host's unit and unitId2 the peer's, following the order in
    /// MultiplayerGameController.OnStartCloning.
    /// </summary>
    private int unitId, unitId2;

    private void Awake()
    {
        instance = this;
    }

    public void StartCloningHost(int unitId, int unitId2, int clones)
    {
        Debug.Log("[StartCLoning] unitId: " + unitId + ", unitId2: " + unitId2);
        this.unitId = unitId;
        this.unitId2 = unitId2;
        animatorLeft.SetTrigger("start");
        animatorRight.SetTrigger("start");

        StartCoroutine(StartCloningHost(getCloningTime(clones)));
    }

    public void StartCloningPeer(int unitId, int unitId2, int clones)
    {
        this.unitId = unitId;
        this.unitId2 = unitId2;
        animatorLeft.SetTrigger("start");
        animatorRight.SetTrigger("start");
        StartCoroutine(StartCloningPeer(getCloningTime(clones)));
    }

    private IEnumerator StartCloningHost(float delay)
    {
        yield return new WaitForSeconds(delay);
        StopCloning();
        // A short gap separates setting the end flag from sending spawns.
        yield return new WaitForSeconds(0.1f);
        SpawnHostClone();
        SpawnPeerClone();
    }


    private IEnumerator StartCloningPeer(float delay)
    {
        yield return new WaitForSeconds(delay);
        StopCloning();
    }

    public void SpawnHostClone()
    {
        // The true flag marks this spawn as the host's unit.
        MultiplayerGameController.GetInstance().connectionHandler.sendRunnableMessage(new RunnableMessageUnitSpawn(unitId, true), true);
    }

    public void SpawnPeerClone()
    {
        MultiplayerGameController.GetInstance().connectionHandler.sendRunnableMessage(new RunnableMessageUnitSpawn(unitId2, false), true);
    }

    public Transform GetSpawnPlace(bool left)
    {
        if (left)
        {
            return spawnPlaceLeft.transform;
        }

        return spawnPlaceRight.transform;
    }

    private float getCloningTime(int clones)
    {
        var delay = 1f;

        // With 0 clones the delay is 1 s. With 10 clones, 10^0.7 ≈ 5.01, giving about 6.01 s.
        var cloneAdd = Mathf.Pow(clones, 0.7f);

        return delay + cloneAdd;
    }

    private void StopCloning()
    {
        animatorLeft.SetBool("end", true);
        animatorRight.SetBool("end", true);
    }

    private void StopCloning(bool left)
    {
    }

    public void spawnAnimEnd()
    {
    }
}

/*
 * Makes a machine hover with a wobble for a time that depends on the round, then accelerates it
 * upward until it passes y 150. The whole sequence is one coroutine started from Start and stepped
 * on fixed updates, and it ends there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * Controls the machine that descends to the edge of the level for callouts
 * Animates decent process
 */
public class MultiplayerDescendingMachineController : MonoBehaviour {

    [SerializeField] private float wobbleSpeed;
    [SerializeField] private float ascendSpeed;
    [SerializeField] private AudioSource helisound;

	// Use this for initialization
	void Start () {
        StartCoroutine(machineRoutine());
    }

	private IEnumerator machineRoutine()
    {
        // Waiting one fixed step lets the current round be read after other startup code has run.
        yield return new WaitForFixedUpdate();
        int round = MainGameController.instance.CurrentRound;
        helisound.enabled = true;
        float time = 0;
        // Hover time in seconds: round 1 waits 60, round 2 waits 4, and it rises to 7.5 from round
        // 7 on.
        switch (round)
        {
            case 1:
                time = 60;
                break;
                case 2:
                time = 4;
                break;
            case 3:
                time = 5;
                break;
            case 4:
                time = 6;
                break;
            case 5:
                time = 6.5f;
                break;
            case 6:
                time = 7;
                break;
            default:
                time = 7.5f;
                break;
        }
        if (round != 1)
        {
            GetComponent<Animator>().SetBool("start", true);
        }
        float speed = 0;
        bool goingUp = false;
        float startPos = transform.position.y;
        while (time > 0)
        {
            time -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
            // Speed builds while the machine is within one unit of its start height in its current
            // direction and drains once it passes that mark; moving down, for example, it slows
            // only after dropping below startPos - 1.
            if (goingUp == (startPos + (goingUp ? 1 : -1) < transform.position.y))
            {
                speed -= Time.fixedDeltaTime * wobbleSpeed;
            } else
            {
                speed += Time.fixedDeltaTime * wobbleSpeed;
            }
            // speed is applied at half rate, with the sign taken from goingUp.
            transform.position = new Vector3(transform.position.x, transform.position.y + speed * Time.fixedDeltaTime * (goingUp ? 0.5f : -0.5f), 0);
            // The direction only reverses here, once deceleration has pushed speed below zero.
            if (speed < 0)
            {
                goingUp = !goingUp;
            }
        }
        // The climb adds speed to y directly, so a downward wobble speed is negated to carry the
        // same motion over until ascendSpeed turns it around.
        if (!goingUp)
        {
            speed = -speed;
        }
        while (transform.position.y < 150)
        {
            yield return new WaitForFixedUpdate();
            speed += Time.fixedDeltaTime * ascendSpeed;
            transform.position = new Vector3(transform.position.x, transform.position.y + speed * Time.fixedDeltaTime, 0);
        }
    }
}

/*
 * Runs the boss's flying stage: with gravity off, the boss flies between leftBound and rightBound
 * for the set number of cycles. Meanwhile a second coroutine drops timed bombardments and enemy
 * spawning continues. After the flights the boss hovers until the round clock reaches endTime,
 * then stopStage hands over to the next stage. Both coroutines run on this component, so
 * stopStage's StopAllCoroutines ends them together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Behaviour for Contraption boss
public class ContraptionBossCloneFightStage : BossStage
{
    [SerializeField]
    float endTime;
    [SerializeField]
    float startTime;

    [SerializeField]
    float flightHeight;
    [SerializeField]
    float flightSpeed;
    [SerializeField]
    float ascendSpeed;

    [SerializeField]
    float leftBound;
    [SerializeField]
    float rightBound;

    [SerializeField]
    int cycles;

    Rigidbody2D body;
    UnitRotator rotator;

    [SerializeField]
    ContraptionBombardment[] bombardments;
    [SerializeField]
    GameObject bombardmentPrefab;

	public override void startStage()
    {
        enabled = true;
        body = GetComponent<Rigidbody2D>();
        rotator = GetComponent<UnitRotator>();
        body.gravityScale = 0;
        ContraptionCinematicsController.instance.continueSpawningEnemies();
        StartCoroutine(cloneFightRoutine());
        StartCoroutine(bombardingRoutine());
    }

    protected override void stopStage()
    {
        // nextStage is called first, so the next stage has already started when this one restores
        // gravity and stops itself.
        base.stopStage();
        body.gravityScale = 1;
        animator.SetBool("flying", false);
        ContraptionCinematicsController.instance.stopSpawningEnemies();
        StopAllCoroutines();
        enabled = false;
    }

            



    IEnumerator bombardingRoutine()
    {
        foreach(ContraptionBombardment bombardment in bombardments)
        {

            // Each interval is counted from the end of the previous bombardment, since they run
            // one after another.
            yield return new WaitForSeconds(bombardment.interval);
            float bombardmentTime = 0;

            // The entries are copied so that removing fired ones leaves the configured list
            // intact.
            List<ContraptionBombardment.ContraptionBombard> bombs = new List<ContraptionBombardment.ContraptionBombard>();
            foreach (ContraptionBombardment.ContraptionBombard bomb in bombardment.bombardments)
            {
                bombs.Add(bomb);
            }

            while (bombs.Count > 0)
            {
                // Iterating backwards keeps indices valid while removing. Each entry fires on the
                // first frame its time is reached, e.g. times 0 and 1.2 fire on the first frame
                // and once 1.2 s have passed.
                for(int i=bombs.Count - 1; i>=0; i--)
                {
                    if(bombs[i].time <= bombardmentTime)
                    {
                        Instantiate(bombardmentPrefab).transform.position = new Vector3(bombs[i].position, 0, 0);
                        bombs.RemoveAt(i);
                    }
                }

                bombardmentTime += Time.deltaTime;
                yield return null;
            }
        }
            
    }

	IEnumerator cloneFightRoutine()
    {
        int cyclesFlown = 0;
        // With cycles at zero or below, the boss skips flying and only waits for endTime.
        while(cyclesFlown < cycles)
        {
            yield return flyToPositionRoutine(leftBound);
            yield return flyToPositionRoutine(rightBound);
            cyclesFlown++;
        }

        body.velocity = new Vector2(0 , 0);

        while(GameTimeController.instance.getCurrentRoundTime() < endTime)
        {
            yield return null;
        }

        stopStage();
    }

    IEnumerator flyToPositionRoutine(float position)
    {
        ContraptionBossController.instance.setGunDisabled();
        animator.SetBool("running", false);
        yield return new WaitForSeconds(0.5f);
        bool flyingRight = (transform.position.x < position);

        animator.SetBool("flying", true);

        rotator.setFacingRight(flyingRight);

        while(transform.position.y < flightHeight)
        {
            body.velocity = new Vector2(0, ascendSpeed);
            yield return null;
        }
        body.velocity = new Vector2(0, 0);

        // Only the first flight is normally held here; later flights pass straight through once
        // the round clock is past startTime.
        while (GameTimeController.instance.getCurrentRoundTime() < startTime)
        {
            yield return null;
        }

        float velocityY = 0;
        // The climb ends with velocity zeroed, so horizontal speed starts at 0 and grows by
        // flightSpeed/2.5 per second, reaching flightSpeed in about 2.5 s.
        float velocityX = Mathf.Abs(body.velocity.x);
        bool flyingDown = true;

        while (flyingRight&& transform.position.x < position || !flyingRight && transform.position.x > position)
        {
            // Vertical speed ramps by 1 per second and reverses at ±0.7, so the boss bobs with
            // each swing lasting about 1.4 s.
            velocityY += flyingDown ? -Time.deltaTime : Time.deltaTime;
            if(flyingDown && velocityY < -0.7f || !flyingDown && velocityY > 0.7f)
            {
                flyingDown = !flyingDown;
            }
            if (velocityX < flightSpeed)
            {
                velocityX += Time.deltaTime * (flightSpeed/2.5f) ;
            }
            body.velocity = new Vector2(flyingRight ? velocityX : -velocityX, velocityY);
            yield return null;
        }

        body.velocity = new Vector2(0, velocityY);
        // Faces back toward the opposite bound, ready for the next flight.
        rotator.setFacingRight(!flyingRight);

    }

    [Serializable]
    public class ContraptionBombardment
    {
        public float interval;
        public List<ContraptionBombard> bombardments;
        
        [Serializable]
        public class ContraptionBombard
        {
            /// <summary>
            /// position is the x at which the prefab is placed (y and z are 0); time is seconds
            /// after the bombardment starts.
            /// </summary>
            public float position;
            public float time;
        }    
    }

}

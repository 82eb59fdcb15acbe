using System;
using UnityEngine;

/*
 * Controls time flow in game
 * Allows to use any deletaTime for different objects in game (usually Time.deltatime results in 1/60)
 * Allows to pause time, stopping all the processes
 * Keeps record of overall game time flow (including prevoius rounds) and single round time flow for reference for various ingame objects
 * Applicable for both real-time and turn-based games, however generally for real-time
 */
public class GameTimeController: mNetworkBehaviour, MissionController {
    public static GameTimeController instance;

	public static Action onTimescaleChanged;

    [SerializeField] protected float gameTime; // current round's time, starts from 0 for every round
	private static float wholeGameTime; // total game time through out all the level's game

    public virtual void MissionAwake()
    {
        // Total time resets once per mission, while gameTime resets each round.
        wholeGameTime = 0f;
        instance = this;
    }

    public void RoundStart()
    {
        // The finished round's time is added before the round clock is zeroed, so no time is lost.
        wholeGameTime += getCurrentRoundTime();
        instance.gameTime = 0;
    }

	protected virtual void FixedUpdate ()
    {
        // Round time counts scaled physics time, so it stops while the game is paused.
        gameTime += Time.fixedDeltaTime;
	}

	public void pauseTime(bool pause) {
        // The pause setting is global and affects every scaled clock.
        Time.timeScale = pause ? 0 : 1;
        if (onTimescaleChanged != null)
        {
            onTimescaleChanged();
        }
    }
	
	public bool isPaused() {
		return Time.timeScale == 0;
	}

	public float getCurrentRoundTime() {
		return gameTime;
	}

	public float getCurrentMissionTime() {
		return wholeGameTime + getCurrentRoundTime();
	}

    public void RoundAwake()
    {
    }
}

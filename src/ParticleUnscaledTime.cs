using UnityEngine;

/// <summary>
/// Steps the particle system by real time so it keeps playing when the game is paused via
/// Time.timeScale.
/// </summary>
public class ParticleUnscaledTime : MonoBehaviour 
{
    private double lastTime;
    private ParticleSystem particle;

    private void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

    // Use this for initialization
    void Start ()
    {
        lastTime = Time.realtimeSinceStartup;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Only steps by hand while time is effectively stopped; otherwise the particle system,
        // paused by the manual steps, plays on its own again.
        if (Time.timeScale > 0.001f)
        {
            if (particle.isPaused) particle.Play();
            return;
        }

        float deltaTime = Time.realtimeSinceStartup - (float)lastTime;
        // Advances the system and its children by the real time elapsed, without restarting it.
        particle.Simulate(deltaTime, true, false);
        lastTime = Time.realtimeSinceStartup;
    }
}

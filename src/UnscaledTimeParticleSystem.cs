/*
 * While timeScale is near zero, advances the particle system by hand with unscaled time. Otherwise
 * it resumes the system if it was paused.
 */
using UnityEngine;

public class UnscaledTimeParticleSystem : MonoBehaviour { 
	private ParticleSystem particleSys;


    void Awake() {
        particleSys = GetComponent<ParticleSystem>();
	}

	void Update () {
		if(Time.timeScale < 0.01f) {
            // Simulate leaves the system paused, so Play is needed once time runs again.
            particleSys.Simulate(Time.unscaledDeltaTime, true, false);
        } else if(particleSys.isPaused) {
            particleSys.Play();
        }
	}
}

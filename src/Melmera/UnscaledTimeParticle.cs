using UnityEngine;

namespace Melmera {
	
	[AddComponentMenu("Melmera/Particles/Unscaled Time Particles")]
	[RequireComponent(typeof(ParticleSystem))]
	public class UnscaledTimeParticle : MonoBehaviour
	{
		private ParticleSystem particleSystem;
		private bool pausedBySimulate;
		
		private void Awake ()
		{
			particleSystem = GetComponent<ParticleSystem>();
		}
		
		/// <summary>
		/// Below a timescale of 0.01 the particles advance by real frame time, so effects keep
		/// playing while paused.
		/// </summary>
		private void Update ()
		{
			if(Time.timeScale < 0.01f) {
				particleSystem.Simulate(Time.unscaledDeltaTime, true, false);
				pausedBySimulate = true;
			} else if(pausedBySimulate) {
				// Simulate leaves the system paused, so it plays on once time runs again.
				pausedBySimulate = false;
				particleSystem.Play();
			}
		}
	}
}

using UnityEngine;

namespace Melmera {
	
	[AddComponentMenu("Melmera/Particles/Unscaled Time Particles")]
	[RequireComponent(typeof(ParticleSystem))]
	public class UnscaledTimeParticle : MonoBehaviour
	{
		private ParticleSystem particleSystem;
		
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
			}
		}
	}
}

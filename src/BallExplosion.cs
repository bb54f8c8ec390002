/*
 * Plays a particle explosion and polls it each frame, raising the finish event once the particles
 * have died out.
 */
using UnityEngine;

public class BallExplosion : MonoBehaviour {

	public delegate void BallExplosionEventHandler(ParticleSystem particleSystem);
	public event BallExplosionEventHandler OnBallExplosionDidFinish;

	private bool didStartExploding = false;

	public void PlayExplosion()
	{
		didStartExploding = true;
		particleSystem.Play();
	}

	public void Update()
	{
		if(didStartExploding && !particleSystem.IsAlive()) {
			// Clearing the flag first makes the event fire once for each PlayExplosion call.
			didStartExploding = false;

			if(OnBallExplosionDidFinish != null)
				OnBallExplosionDidFinish(particleSystem);
		}
	}



}

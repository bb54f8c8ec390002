/*
 * Plays sound clips for the ball's collision events while the object is enabled, and offers
 * extra-ball, respawn and explosion sounds that other scripts call directly.
 */
using UnityEngine;

public class SoundEffects : MonoBehaviour {

	public AudioClip brickCollision;
	public AudioClip wallCollision;
	public AudioClip paddleCollision;
	public AudioClip extraBall;
	public AudioClip spawnBricks;
	public AudioClip ballExplosion;

	AudioSource audioSource;

	public void Awake()
	{
		// Awake runs before OnEnable, so the source exists before any collision handler can fire.
		audioSource = GetComponent<AudioSource>();
	}

	public void OnEnable()
	{
		BallScript.onBallCollideWithWall += CollideWithWall;
		BallScript.onBallCollideWithBrick += CollideWithBrick;
		BallScript.onBallCollideWithGround += CollideWithGround;
		BallScript.onBallCollideWithPaddle += CollideWithPaddle;
	}

	public void OnDisable()
	{
		BallScript.onBallCollideWithWall -= CollideWithWall;
		BallScript.onBallCollideWithBrick -= CollideWithBrick;
		BallScript.onBallCollideWithGround -= CollideWithGround;
		BallScript.onBallCollideWithPaddle -= CollideWithPaddle;
	}

	public void CollideWithPaddle(GameObject ball, GameObject paddle)
	{
			// PlayOneShot lets overlapping collision sounds play together without cutting each
			// other off.
			audioSource.PlayOneShot (paddleCollision);	
	}
	public void CollideWithGround(GameObject ball, GameObject ground)
	{
		audioSource.PlayOneShot (ballExplosion);
	}

	public void CollideWithWall(GameObject ball, GameObject wall)
	{
		audioSource.PlayOneShot (wallCollision);
	}

	public void PlayExtraBallSound()
	{
		audioSource.PlayOneShot (extraBall);
	}
	
	public void CollideWithBrick(GameObject ball, GameObject brick)
	{
		audioSource.PlayOneShot (brickCollision);	
	}
	
	public void PlayRespawnSound()
	{
		// The respawn sound is set as the main clip through the audio shortcut and starts 0.4 s
		// later; unlike the one-shot sounds, calling this again restarts it.
		audio.clip = spawnBricks;
		audioSource.PlayDelayed (0.4f);
	}


	public void PlayBallExplosion()
	{
		audioSource.PlayOneShot (ballExplosion);
	}


}

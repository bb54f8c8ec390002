/*
 * Drives one ball: it waits attached to the spawn point until launched, keeps its speed between a
 * minimum and a maximum while in flight, and reports each collision by tag through static events
 * that other scripts subscribe to. Explode hides the ball and starts the child explosion, and the
 * ball destroys itself when that explosion reports it has finished.
 */
using UnityEngine;

public class BallScript : MonoBehaviour {

	public delegate void BallEventHandler(GameObject ball, GameObject collision);
	public static event BallEventHandler onBallCollideWithWall;
	public static event BallEventHandler onBallCollideWithBrick;
	public static event BallEventHandler onBallCollideWithGround;
	public static event BallEventHandler onBallCollideWithPaddle;



	public float minimumSpeed = 10f;

	public float maximumSpeed = 25f;
	public float multiplier = 1.1f;
	public float currentSpeed;

	private bool hasBeenLaunched = false;

	BallExplosion ballExplosion;
	GameObject explosionObject;

	void removeBallFromGame(ParticleSystem explosionSystem)
	{
		Destroy (gameObject);
	}

	public void OnEnable()
	{
		// Awake runs before OnEnable on the same component, so ballExplosion is already set here.
		ballExplosion.OnBallExplosionDidFinish += removeBallFromGame;
	}

	public void OnDisable()
	{
		ballExplosion.OnBallExplosionDidFinish -= removeBallFromGame;
	}

	void Awake()
	{
		explosionObject = transform.FindChild ("Explosion").gameObject;
		ballExplosion = explosionObject.GetComponent<BallExplosion> ();
	}

	// Update is called once per frame
	void Update () {
		// A ball still parented to the spawn point has not been launched yet.
		if(Input.GetKeyDown(KeyCode.Space) && transform.parent != null)
			LaunchBall();
	}

	public void FixedUpdate()
	{
		if (hasBeenLaunched) {
			currentSpeed = Vector3.Magnitude (rigidbody.velocity);
			if(currentSpeed > maximumSpeed)
			{
				// Scales the velocity back to the limit, keeping its direction: at speed 30 with a
				// maximum of 25 it is divided by 1.2, giving 25.
				rigidbody.velocity = rigidbody.velocity / (currentSpeed/maximumSpeed);
			}

			// A resting ball (speed 0) is skipped because it would divide by zero; at speed 5 with
			// a minimum of 10 the velocity is divided by 0.5, giving 10.
			if(currentSpeed < minimumSpeed && currentSpeed > 0f)
			{
				rigidbody.velocity = rigidbody.velocity / (currentSpeed/minimumSpeed);
			}
		}
	}

	public void Explode()
	{
		rigidbody.velocity = Vector3.zero;
		renderer.enabled = false;
		collider.enabled = false;
		explosionObject.SetActive (true);
		ballExplosion.PlayExplosion ();
		hasBeenLaunched = false;




	}

	public void LaunchBall()
	{
		if (transform.parent) {
			transform.parent = null;
		}
		rigidbody.isKinematic = false;
		// With minimumSpeed 10 and a full right axis of 1, the force is (20, 10, 0); the axis
		// value only sets the sideways part.
		rigidbody.AddForce(minimumSpeed * Input.GetAxis("Horizontal")*2, minimumSpeed, 0);
		hasBeenLaunched = true;
	}
	
	void OnCollisionEnter(Collision collision) {

		// Each hit grows the velocity to 2.1 times its value, and FixedUpdate then brings it back
		// down to maximumSpeed, e.g. 12 becomes 25.2 and then 25.
		rigidbody.velocity += rigidbody.velocity *multiplier;
		if(collision.gameObject.tag.Equals("Wall"))
		{
			if(onBallCollideWithWall != null)
			{
				onBallCollideWithWall(transform.gameObject, collision.gameObject);
			}
		}
		if(collision.gameObject.tag.Equals("Paddle"))
		{
			if(onBallCollideWithPaddle != null)
			{
				onBallCollideWithPaddle(transform.gameObject, collision.gameObject);
			}
		}
		if(collision.gameObject.tag == "Brick")
		{
			if(onBallCollideWithBrick != null)
			{
				onBallCollideWithBrick(gameObject, collision.gameObject);
			}
		}

		if(collision.gameObject.tag.Equals("Ground"))
		{
			if(onBallCollideWithGround != null)
			{
				onBallCollideWithGround(transform.gameObject, collision.gameObject);
			}

		}
	}


}

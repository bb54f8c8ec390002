/*
 * Runs the rules of play by listening to the ball's static collision events. Brick hits add points
 * multiplied by the combo. Paddle hits after a brick hit raise the combo and can grant an extra
 * ball. Ground hits explode the ball, reset the combo and cost a ball only when no other ball is
 * left. Columns reappear one at a time through a coroutine, and no ball spawns until it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
	public int firstBallCombo = 10;
	public int secondBallCombo = 20;
	public int combosPerExtraBall = 10;

	public int brickPoint = 10;
	public GameObject[] columns;
	public List<GameObject> ballsInPlay = new List<GameObject>();
	public List<GameObject> bricks = new List<GameObject>();


	public GameObject soundEffectsObject;
	public GameObject paddle;
	public GameObject ballPrefab;
	public Text scoreText;
	public Text comboText;
	public Text ballsText;
	public Button playAgain;

	public int maxBalls = 5;

	int score = 0;
	int combo = 1;

	SoundEffects soundEffects;

	GameObject previousCollisionObject;


	bool columnsReady;
	int totalBalls;
	int hitCount;
	bool ballLaunched;


	public void OnEnable()
	{
		BallScript.onBallCollideWithBrick += CollideWithBrick;
		BallScript.onBallCollideWithGround += CollideWithGround;
		BallScript.onBallCollideWithPaddle += CollideWithPaddle;
	}

	public void OnDisable()
	{
		BallScript.onBallCollideWithBrick -= CollideWithBrick;
		BallScript.onBallCollideWithGround -= CollideWithGround;
		BallScript.onBallCollideWithPaddle -= CollideWithPaddle;
	}

	public void CollideWithBrick(GameObject ball, GameObject brick)
	{
		// With brickPoint 10 and combo 3, a hit adds 30 points.
		score += brickPoint * combo;
		updateScore ();
		previousCollisionObject = brick;
		hitCount++;


		// Once the hit count reaches the number of bricks gathered in Awake, every brick is shown
		// and made collidable again and the columns are reactivated in turn.
		if (hitCount == bricks.Count) {
			hitCount = 0;
			foreach (GameObject brickGameObject in bricks) {
				brickGameObject.renderer.enabled = true;
				brickGameObject.collider.enabled = true;
			}
		

			StartCoroutine("enableColumns");

			soundEffects.PlayRespawnSound();
		}

	}

	public void CollideWithPaddle(GameObject ball, GameObject paddle)
{
		// previousCollisionObject is set by a brick hit and cleared by a ground hit, so the combo
		// only grows once a brick has been hit since the last ball was lost.
		if(previousCollisionObject != null)
		{
			combo++;
			updateComboCounter();
			// && binds tighter than ||, so with the defaults an extra ball comes at combo 10 with
			// one ball in play or combo 20 with two.
			if(combo == firstBallCombo && ballsInPlay.Count == 1 || combo == secondBallCombo && ballsInPlay.Count == 2)
			{
				spawnBall ();
				// spawnBall has just reset ballLaunched, so the new ball is launched straight
				// away.
				launchBall ();
				soundEffects.PlayExtraBallSound();
			}
		}
	}


	private void launchBall()
	{
		// ballLaunched allows one launch per spawn and is reset when a ball is spawned.
		if (!ballLaunched) {
			
			// spawnBall names each new ball "Ball" under SpawnPoint, and LaunchBall unparents it,
			// so only a ball that hasn't been launched is found here; ballLaunched is set even
			// when none is found.
			GameObject spawnPoint = paddle.transform.Find ("SpawnPoint").gameObject;
			Transform ballTransform = spawnPoint.transform.Find ("Ball");
			if(ballTransform != null) {
				GameObject ball = ballTransform.gameObject;
				BallScript ballScript = ball.GetComponent<BallScript>();
				ballScript.LaunchBall();
			}
			
			ballLaunched = true;
		}
	}

	IEnumerator enableColumns()
	{
		// Each column becomes active 0.2 s after the previous one, so four columns take 0.8 s
		// before columnsReady is set.
		foreach (GameObject column in columns)
		{
			column.SetActive(true);
			yield return new WaitForSeconds(0.2f);
		}
		StopCoroutine("enableColumns");


		columnsReady = true;
	}



	// Use this for initialization
	void Awake () {
		playAgain.gameObject.SetActive (false);
		foreach (GameObject currentColumn in columns) {

			// Only direct children tagged Brick are collected, and this list is what the respawn
			// count and the resets work from.
			int totalChildren = currentColumn.transform.childCount;
			for(int i = 0; i < totalChildren; ++i)
			{
				GameObject childObject = currentColumn.transform.GetChild(i).gameObject;
				if(childObject.tag.Equals("Brick"))
				{
					bricks.Add(childObject);
				}

			}

		}


		soundEffects = soundEffectsObject.GetComponent<SoundEffects> ();
		StartCoroutine ("enableColumns");
		soundEffects.PlayRespawnSound();
		// totalBalls is the number of balls left to play, shown by updateBallCounter.
		totalBalls = maxBalls;
	}

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		if (Input.touchCount > 0) {
			if(Input.GetTouch(0).tapCount > 0)
			{
				launchBall();
			}
		}
		if (Input.GetKey (KeyCode.Space)) {
			launchBall ();
		}

		// No ball spawns until the columns have finished appearing; after that a ball is spawned
		// whenever the list is empty and balls are left.
		if (columnsReady && ballsInPlay.Count == 0 && totalBalls > 0) {
			spawnBall ();
		}
	}

	public void CollideWithGround(GameObject ball, GameObject ground)
	{
		previousCollisionObject = null;

		BallScript ballScript = ball.GetComponent<BallScript>();
		// Explode only hides the ball, and the ball destroys itself later; removing it from the
		// list at once lets the check below see the remaining balls.
		ballScript.Explode ();
		ballsInPlay.Remove (ball);

		combo = 1;
		updateComboCounter ();
		// A ball is lost from the counter only when no other ball is in play.
		if (ballsInPlay.Count > 0)
			return;
		totalBalls--;
		updateBallCounter ();

		if (totalBalls > 0) {
			spawnBall ();
		} else {
			playAgain.gameObject.SetActive(true);
		}
	}

	public void RestartGame()
	{
		// Columns are deactivated and columnsReady cleared so Update does not spawn a ball until
		// enableColumns has shown them again.
		playAgain.gameObject.SetActive(false);

		foreach (GameObject column in columns)
		{
			column.SetActive(false);		

		}
		ballsInPlay.Clear ();
		totalBalls = maxBalls;
		foreach (GameObject brickGameObject in bricks) {
			brickGameObject.renderer.enabled = true;
			brickGameObject.collider.enabled = true;
		}
		columnsReady = false;
		score = 0;
		combo = 1;
		hitCount = 0;
		totalBalls = maxBalls;
		columnsReady = false;
		updateScore ();
		updateBallCounter ();
		updateComboCounter ();

		StartCoroutine("enableColumns");
		

		soundEffects.PlayRespawnSound();
	}

	private void updateBallCounter()
	{
		ballsText.text = "Balls: " + totalBalls;
	}

	private void updateComboCounter()
	{
		comboText.text = "Combo: x" + combo;
	}

	private void updateScore()
	{
		scoreText.text = "Score: " + score;
	}


	private void spawnBall()
	{
		GameObject spawnPoint = paddle.transform.Find ("SpawnPoint").gameObject;
		// The ball starts kinematic and parented to SpawnPoint so it moves with the paddle until
		// LaunchBall detaches it; the name "Ball" is what launchBall searches for.
		GameObject ball = Instantiate (ballPrefab, spawnPoint.transform.position, Quaternion.identity) as GameObject;
		ball.transform.localScale = Vector3.one;
		ball.transform.parent = spawnPoint.transform;
		ball.transform.name = "Ball";
		ball.rigidbody.isKinematic = true;
		ballsInPlay.Add (ball);
		ballLaunched = false;
	}
}

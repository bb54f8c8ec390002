/*
 * Moves the paddle sideways by touch drag or arrow keys. A touch first selects the paddle when its
 * ray hits any collider, and dragging then follows the touch's x on a horizontal plane. Entering a
 * trigger locks the direction of the last key movement, so keys can't push further that way until
 * the opposite key clears the lock.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour {

	public float movementSpeed = 20f;



	enum paddleDirection
	{
		left, right, clear
	}

	paddleDirection lockedDirection = paddleDirection.clear;
	paddleDirection currentMovement;

	bool paddleSelected = false;



	// Update is called once per frame
	void Update () {
	if(Input.touchCount > 0) 
	{
		if(Input.touchCount >0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				Touch touch = Input.GetTouch(0);
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				// Physics.Raycast without a mask selects the paddle when the ray hits any collider
				// in the scene.
				if(Physics.Raycast(ray) )
				{ 				
					print ("Paddle selected");
					paddleSelected = true;
				}
					

			}
		}
		if(Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Moved && paddleSelected)
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
				// The plane passes through the paddle's height, so only the x of the hit point is
				// used while y and z are kept.
				Plane p = new Plane(Vector3.up, transform.position);
				float rayDist = 0f;
				if(p.Raycast(ray, out rayDist))
				{
					Vector3 touchPoint = ray.GetPoint(rayDist);
					transform.position = new Vector3(touchPoint.x, transform.position.y, transform.position.z);
				}
			}
		}
		if(Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				paddleSelected = false;
			}
		}


	}
		
		if(Input.GetKey(KeyCode.LeftArrow) && lockedDirection != paddleDirection.left)
		{
			// With movementSpeed 20 and a 0.02 s frame, the paddle moves 0.4 units.
			transform.position = new Vector3(transform.position.x - Time.deltaTime * movementSpeed, transform.position.y, transform.position.z);
			currentMovement = paddleDirection.left;
			// Moving left clears whatever lock is set, so a paddle stopped by a right lock can
			// move left and then right again.
			unlockPaddleDirection(paddleDirection.right);
		}
		else if(Input.GetKey(KeyCode.RightArrow) && lockedDirection != paddleDirection.right)
		{
			transform.position = new Vector3(transform.position.x + Time.deltaTime * movementSpeed, transform.position.y, transform.position.z);
			currentMovement = paddleDirection.right;
			unlockPaddleDirection(paddleDirection.left);
		}


	}

	void OnTriggerEnter()
	{
		// currentMovement only changes on key input, so a touch drag into the trigger locks the
		// last key direction.
		lockPaddleDirection (currentMovement);
	}

	void lockPaddleDirection(paddleDirection direction)
	{
		lockedDirection = direction;
	}

	void unlockPaddleDirection(paddleDirection direction)
	{
		lockedDirection = paddleDirection.clear;
	}




}

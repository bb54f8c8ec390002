/*
 * Reacts to a hit by spawning randomly tinted particles, disabling the collider so the hit can't
 * repeat, and starting the death animation.
 */
using UnityEngine;

public class BrickScript : MonoBehaviour {
	public ParticleSystem explosionParticles;

	ParticleSystem gibs;

	Animator animator;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void OnCollisionEnter(Collision collision)
	{


		gibs = Instantiate(explosionParticles, transform.position, transform.rotation) as ParticleSystem;


		float red = Random.Range (0f, 1f);
		float green = Random.Range (0f, 1f);
		float blue = Random.Range (0f, 1f);
		gibs.startColor = new Color (red, green, blue, 255f);
		gibs.Play ();

		gibs.transform.parent = transform;

		Collider thisCollider = GetComponent<Collider> ();
		thisCollider.enabled = false;


		animator.SetBool ("IsDead", true);
	}


	/// <summary>
	/// Hides the brick and clears IsDead; GameManager turns the renderer and collider back on when
	/// the bricks respawn.
	/// </summary>
	public void DeathAnimationEnded()
	{
		renderer.enabled = false;
		collider.enabled = false;
		animator.SetBool ("IsDead", false);

	}
}

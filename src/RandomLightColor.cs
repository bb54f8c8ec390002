/*
 * Fades the light from one color to the next over secondsPerColor seconds, then picks a new random
 * target color.
 */
using UnityEngine;

public class RandomLightColor : MonoBehaviour {

	Light pointLight;

	public float secondsPerColor = 5f;

	Color endColor;
	Color startColor;
	float currentTimeDuration;

	// Use this for initialization
	void Start () {
		pointLight = GetComponent<Light> ();
		startColor = pointLight.color;



	}
	
	// Update is called once per frame
	void Update () {
		if (currentTimeDuration <= secondsPerColor) {
			// The blend is elapsed time over secondsPerColor, e.g. 2.5 s of 5 s gives the
			// midpoint.
			pointLight.color = Color.Lerp (startColor, endColor, currentTimeDuration / secondsPerColor);
			currentTimeDuration += Time.deltaTime;
		
		} else {
			float red = Random.Range (0f, 1f);
			float green = Random.Range (0f, 1f);
			float blue = Random.Range (0f, 1f);
			// The last target becomes the new start, so each fade continues from where the
			// previous one ended.
			startColor = endColor;
			endColor = new Color (red, green, blue, 255f);
			currentTimeDuration = 0f;
		}

	}
}

using UnityEngine;

/// <summary>
/// Empty component; attaching it adds no behaviour to its GameObject.
/// </summary>
public class GUIManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

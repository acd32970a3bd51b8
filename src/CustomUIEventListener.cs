using UnityEngine;

/// <summary>
/// Both callbacks are empty, so the component does nothing.
/// </summary>
public class CustomUIEventListener : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

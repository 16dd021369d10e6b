using UnityEngine;

/// <summary>
/// Holds no logic of its own; it only sits under the persistent root object.
/// </summary>
public class HttpRequesterManager : MonoBehaviour {
	//============================================================================
	// Functions
	//============================================================================
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}

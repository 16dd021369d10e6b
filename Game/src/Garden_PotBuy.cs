/*
 * Start and Update have empty bodies, so this component does nothing.
 */
using UnityEngine;

public class Garden_PotBuy : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}

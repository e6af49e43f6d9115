/*
 * Declares a MonoBehaviour whose Start and Update callbacks have empty bodies.
 */
using UnityEngine;

public class RoomComponents : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}

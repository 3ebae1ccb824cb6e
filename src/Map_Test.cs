/*
 * Start and Update are empty, so this component does nothing.
 */
using UnityEngine;

public class Map_Test : MonoBehaviour {
	void Start () {
	}
	
	void Update () {
	}
}

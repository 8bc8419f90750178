/*
 * Turns this object each frame to face the GM's current Aim position.
 */
using UnityEngine;

public class DetecterAim : MonoBehaviour {

	private GM gm;

	void Start () {

		gm = FindObjectOfType<GM>();
	
	}

	void Update () {
		transform.LookAt (gm.Aim);
	
	}
}

/*
 * Spawns one botCar at this object's position and rotation when the saved Regime preference is 2.
 */
using UnityEngine;

public class BotSpawner : MonoBehaviour {

	public GameObject botCar;

	// Use this for initialization
	void Start () {
		if (PlayerPrefs.GetInt ("Regime") == 2) {
			Instantiate(botCar, transform.position, transform.rotation);
		}
	}

}

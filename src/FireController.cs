/*
 * Checkpoint triggers named by number: the one whose name matches the shared counter publishes its
 * position as GM.Aim, and the player entering it removes it, advances the counter to the next
 * name, adds 10 to time and raises score.
 */
using UnityEngine;


public class FireController : MonoBehaviour {

	private GM gm;
	/// <summary>
	/// Static, so all checkpoints share it, and each instance's Start resets it to 0.
	/// </summary>
	static int number;

	// Use this for initialization
	void Start () {
		gm = FindObjectOfType<GM>();
		number = 0;
	}
	
	// Update is called once per frame
	void Update () {

		if (transform.name == number.ToString()) {
			gm.Aim = transform.position;
		}
	}

	void OnTriggerEnter (Collider col){

		// A bot reaching the checkpoint named maxScore raises WinPosition.
		if (transform.name == gm.maxScore.ToString() && col.tag == "BotCar") {
			gm.WinPosition ++;
		}

		if (col.tag == "Player" && transform.name == number.ToString()) {
			Destroy (gameObject);
			number ++;
			gm.time += 10;
			gm.score ++;
			gm.Display();
        }

	}

}

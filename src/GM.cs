/*
 * Runs one race by picking a random track, spawning the saved player car and ticking a timer once
 * per second. Regime 1 counts time down from 60, while other regimes show elapsed GlobalTime. The
 * race ends when time falls below zero or score reaches maxScore, the chosen track's checkpoint
 * count, and GameOver then pays money into PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GM : MonoBehaviour {

	[Header("GUI")]
	public Text gui_Timer;
	public Text gui_Score;
	public Text winGuiMainText;
	public Text GlobalTimeText;
	public Text EarnMoneyText;

	public GameObject RCC_Canvas;


	[Header("PANELS")]
	public GameObject Panel_Main;

	public GameObject Panel_Loss;

	[Header("Location")]

	public GameObject[] location;
	public Transform[] PlayerSpawnpoint;
	public GameObject[] PlayerCar;
	/// <summary>
	/// Checkpoint count per track, indexed by the same randomTrace as location and
	/// PlayerSpawnpoint.
	/// </summary>
	int[] flags = {14,8,15,15};

	[Header ("OTHER")]
	public int score;
	public int time;
	int GlobalTime;
	int randomTrace;
	public int maxScore;

	public int WinPosition;

	public Vector3 Aim;
	public GameObject terrain;

	public GBNHZshow gbn;

	public GameObject btnReward;


	void Start () {

		// Resets timeScale, because GameOver sets it to 0 and Unity keeps that value across scene
		// loads.
		Time.timeScale = 1;

		RCC_Canvas.SetActive (true);
		Instantiate (terrain);

		if (PlayerPrefs.GetInt ("Regime") == 1) {
			time = 60;
		}


		StartCoroutine ("Timer");
		// Integer Range excludes flags.Length, so location and PlayerSpawnpoint need an entry for
		// each track in flags.
		randomTrace = Random.Range (0, flags.Length);

		maxScore = flags[randomTrace];

		location [randomTrace].SetActive (true);

		Instantiate(PlayerCar[PlayerPrefs.GetInt("currcar")], PlayerSpawnpoint [randomTrace].position, PlayerSpawnpoint[randomTrace].rotation);


	}

	void Update () {
	
	}

	/// <summary>
	/// Each run waits one scaled second, then starts a new run, so ticking stops once the end check
	/// passes and stalls while timeScale is 0.
	/// </summary>
	IEnumerator Timer (){
		yield return new WaitForSeconds(1);
		if (PlayerPrefs.GetInt ("Regime") == 1) {
			time -= 1;
		} 
		GlobalTime += 1;
		Display();
		if ((time < 0) || (score == maxScore)) {
			GameOver();
		}else{
			StartCoroutine ("Timer");
		}
	}
	public void GameOver(){

		RCC_Canvas.SetActive(false);

		Panel_Main.SetActive (false);
		Panel_Loss.SetActive (true);

		GlobalTimeText.text = GlobalTime.ToString ();
		EarnMoneyText.text = ((int)(GlobalTime * 1.5)).ToString ();

		// Pays GlobalTime × 1.5 × (1 + currcar + that car's prestige level), truncated; for
		// example, 40 seconds with car 2 and prestige 1 gives 240.
		PlayerPrefs.SetInt ("Money", PlayerPrefs.GetInt ("Money") + ((int)(GlobalTime * 1.5 * (1 + PlayerPrefs.GetInt ("currcar") + PlayerPrefs.GetInt ("PrestigeUpgrade" + PlayerPrefs.GetInt ("currcar"))))));

		Pause (0);
	}

	public void DoubleMoney(){

		// Shows twice the base amount and pays the scaled amount a second time.
		EarnMoneyText.text = (((int)(GlobalTime * 1.5)) * 2).ToString ();

		PlayerPrefs.SetInt ("Money", PlayerPrefs.GetInt ("Money") + ((int)(GlobalTime * 1.5 * (1 + PlayerPrefs.GetInt ("currcar") + PlayerPrefs.GetInt ("PrestigeUpgrade" + PlayerPrefs.GetInt ("currcar"))))));

	}

	public void Pause (int t){

		Time.timeScale = t;

	}

	public void GotoMenu(){

		Application.LoadLevel (0);

	}

	public void Replay(){
		
		Application.LoadLevel (1);
		
	}


	public void Display(){
		if (PlayerPrefs.GetInt ("Regime") == 1) {
			gui_Timer.text = time.ToString ();
		} else {
			gui_Timer.text = GlobalTime.ToString();
		}

		gui_Score.text = score.ToString ();
	}

	public void shouAdds(){
		gbn.ShowNow();
	}

	public void DisactiveReward(){
		btnReward.SetActive (false);
	}


}

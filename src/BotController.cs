/*
 * Enables control of the attached RCCCarControllerV2 at start and calls its KillOrStartEngine.
 */
using UnityEngine;

public class BotController : MonoBehaviour {

	private RCCCarControllerV2 RCC;

	void Start(){

		RCC = GetComponent<RCCCarControllerV2>();

		RCC.canControl = true;
		RCC.KillOrStartEngine();

	}
	
}

// Stands in for the car-physics asset: only the control flag and the engine switch that the scripts use.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public bool canControl;
    public bool engineRunning;

    public void KillOrStartEngine()
    {
        engineRunning = !engineRunning;
    }
}

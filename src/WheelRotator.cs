using UnityEngine;

public class WheelRotator : MonoBehaviour
{
    public Transform[] wm;  

    // Start is called before the first frame update
    void Start()
    {
         
    }

    // Update is called once per frame
    void Update()
    { 
        for (int i = 0; i < wm.Length; i++)
        {
            // Turns 5 degrees per frame about local x, so spin rate follows frame rate.
            wm[i].Rotate(Vector3.right, 5f);
        }
    }
}

using UnityEngine;

public class MudAnim : MonoBehaviour
{
    public float speed=6f;  
    public GameObject mud;

    Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        Activator();
    }
    void Activator()
    {
        // Mud shows only while speed exceeds the threshold in units per second; equal speed hides
        // it.
        if (rb.velocity.magnitude > speed)
        {
            mud.SetActive(true);
        }
        else
        {
            mud.SetActive(false);
        }
    }
}

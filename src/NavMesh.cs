using UnityEngine;

public class NavMesh : MonoBehaviour
{
    NavMeshAgent NMA;
    public Transform[] Aim;
    int i;

    // Start is called before the first frame update
    void Start()
    {
        NMA = GetComponent<NavMeshAgent>(); 
    }

    // Update is called once per frame
    void Update()
    {
        // Within 10 units the next waypoint becomes the target, and the last one is kept. Aim must
        // not be empty.
        if (Vector3.Distance(transform.position, Aim[i].position) > 10 )
        {
            NMA.SetDestination(Aim[i].position);
        }
        else
        {
            if (i < Aim.Length-1)
            { 
                i += 1;
            }
        }
    }
}

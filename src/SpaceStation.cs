using UnityEngine;

public class SpaceStation : MonoBehaviour
{
    Rigidbody rb;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        // The station is pinned to the origin every frame, so physics cannot push it.
        transform.position = Vector3.zero;
        rb.velocity = Vector3.zero;

    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Feet")
        {
            // The counter is adjusted on the root Player, which must exist on the object carrying
            // the Feet tag.
            other.transform.root.GetComponent<Player>().tg++;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Feet")
        {
            other.transform.root.GetComponent<Player>().tg--;
        }
    }
}

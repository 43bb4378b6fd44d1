/*
 * Lets an object be carried, dropped and used on doors. A right-click inside a trigger tagged OD
 * makes that trigger the holder. The holder's tag becomes NOD, the Rigidbody is destroyed and the
 * object is parented to the holder. A later right-click in Update rebuilds the Rigidbody from the
 * values saved in Start, puts the object back under Objects, throws it and returns the holder to
 * OD. Key and fixer objects act on triggers tagged doorTag.
 */
using UnityEngine;

public class Object : MonoBehaviour
{
    private Rigidbody rb;
    /// <summary>
    /// These values are kept here because the Rigidbody itself is destroyed on pickup and recreated
    /// on drop.
    /// </summary>
    private float mass;
    private float drag;
    private float angularDrag;
    float pickUpTime;
    bool pickedUp;
    GameObject objectsFolder;
    GameObject holder;
    Vector3 scale;
    public bool key;
    public bool fixer;
    public string doorTag;
    public GameObject l1;
    public GameObject l2;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        mass = rb.mass;
        drag = rb.drag;
        angularDrag = rb.angularDrag;
        objectsFolder = GameObject.Find("Objects");
        scale = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        if(pickedUp && holder.tag == "NOD")
        {
            // The 0.25 s wait stops the click that picked the object up, which still reads as
            // pressed this frame, from dropping it at once.
            if(pickedUp && Input.GetMouseButtonDown(1) && Time.time-pickUpTime > .25)
            {
                holder.tag = "OD";
                this.gameObject.AddComponent<Rigidbody>();
                rb = GetComponent<Rigidbody>();
                rb.mass = mass;
                rb.drag = drag;
                rb.angularDrag = angularDrag;
                pickedUp = false;
                transform.SetParent(objectsFolder.transform);
                // The throw is 3 units per second along the forward axis of the holder's parent,
                // added to whatever velocity the new Rigidbody has.
                rb.velocity += holder.transform.parent.forward * 3;
                rb.angularVelocity = new Vector3(360,360,360);
                transform.localScale = scale;

            }
        }
        

    }

    private void OnTriggerStay(Collider other)
    {
        if(other.tag == "OD")
        {
            if (Input.GetMouseButtonDown(1))
            {
                holder = other.gameObject;
                // While the holder is tagged NOD, no other object in its trigger can be picked up.
                other.gameObject.tag = "NOD";
                Destroy(rb);
                this.transform.SetParent(other.transform);
                transform.position = other.transform.position;
                transform.rotation = other.transform.rotation;
                // Divides the world scale by the parent's scale, so a world x of 1 under a parent
                // x of 2 gives a local x of 0.5.
                transform.localScale = new Vector3(transform.lossyScale.x / transform.parent.localScale.x, transform.lossyScale.y / transform.parent.localScale.y, transform.lossyScale.z / transform.parent.localScale.z);
                pickedUp = true;
                pickUpTime = Time.time;
            }
        }
        if (key)
        {
            if (other.CompareTag(doorTag))
            {
                Destroy(other.transform.parent.gameObject);
                // Frees the holder before this object is destroyed; holder must already be set, so a
                // key has to be picked up first.
                holder.tag = "OD";
                Destroy(this.gameObject);
            }
        }
        if (fixer)
        {
            if (other.CompareTag(doorTag))
            {
                other.transform.parent.gameObject.GetComponent<UnityEngine.Light>().color = Color.green;
                Destroy(l1);
                l2.SetActive(true);
                // Only the tagged trigger is destroyed, while its parent keeps the light that was
                // just turned green.
                Destroy(other.gameObject);
                if (pickedUp) { holder.tag = "OD"; }
                Destroy(this.gameObject);
            }
        }
    }
}

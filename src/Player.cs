/*
 * Drives a first-person player. Update handles the quit and restart keys, turns the body and
 * camera by how far the mouse moved from a pinned cursor spot, and shows the mirror according to x
 * position. FixedUpdate records the finish time once z passes 16.5 and adds velocity from the
 * keys. While tg is above zero, which SpaceStation counts through Feet triggers, the player moves
 * at full speed and can jump; otherwise the player moves at a quarter of that speed with no jump.
 * Entering a PW trigger points gravity along +z.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class Player : MonoBehaviour
{
    public bool testMode;
    /// <summary>
    /// SetCursorPos comes from the Windows user32 library and moves the system cursor to screen
    /// pixel coordinates.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern bool SetCursorPos(int x, int y);

    private Rigidbody rb;
    public float movementSpeed = 2.5f;
    public float mouseLookSens;
    public float jumpPower = 2.5f;
    public int tg;
    /// <summary>
    /// The mouse position that look offsets are measured from; it stays zero until the cursor is
    /// found at rest.
    /// </summary>
    private Vector2 lookOrigin;
    private Vector2 lastMouse;
    private Vector2 priorMouse;
    public GameObject cam;

    public GameObject mirror;

    /// <summary>
    /// Stays 1 and is never changed.
    /// </summary>
    private float ram = 1;
    public GameObject sd;
    public GameObject gdc;
    public GameObject gdc2;
    public GameObject jd;

    public GameObject bathroomDoor;

    public Text time;
    bool cmp;
    bool win;

    int frames;
    int gcm;
    float startTime;
    // Start is called before the first frame update
    void Start()
    {
        startTime = Time.time;
        rb = GetComponent<Rigidbody>();
        if (!testMode)
        {
            Cursor.visible = false;
        }
    }

    private void AwayFromGravity()
    {
        // Aims gdc along the gravity vector; the player then copies the rotation of gdc2.
        gdc.transform.LookAt(gdc.transform.position + Physics.gravity);
        transform.rotation = gdc2.transform.rotation;
    }
    // Update is called once per frame
    void Update()
    {
        if(Input.GetKey(KeyCode.Escape)) { Application.Quit(); }
        if(Input.GetKeyDown("r")) { SceneManager.LoadScene(1); }

        if (!testMode)
        {
           
            Cursor.visible = false;

            // This branch runs once. frames reaches 10 only once, and after that the reported
            // mouse position must read the same for three frames in a row. That resting spot
            // becomes lookOrigin, and the body rotation is reset.
            if (cmp && lastMouse == new Vector2(Input.mousePosition.x,Input.mousePosition.y) && lastMouse == priorMouse)
            {
                SetCursorPos(800, 400);
                lookOrigin = Input.mousePosition;
                cmp = false;
                transform.rotation = new Quaternion();
            }
            else
            {
                SetCursorPos(800, 400);
                priorMouse = lastMouse;
                lastMouse = Input.mousePosition;
                frames++;
                if(frames == 10)
                {
                    cmp = true;
                }
                
            }
            // Yaw follows the horizontal offset, so 10 pixels at a mouseLookSens of 0.2 turns the
            // body 2 degrees this frame.
            transform.Rotate(0, (Input.mousePosition.x - lookOrigin.x) * mouseLookSens, 0);

            cam.transform.Rotate((Input.mousePosition.y - lookOrigin.y) * -mouseLookSens, 0, 0);

            // An Euler x between 80 and 280 means the camera has pitched past 80 degrees down or
            // up, so this frame's pitch is reversed.
            if (cam.transform.rotation.eulerAngles.x < 280)
            {
                if (cam.transform.rotation.eulerAngles.x > 80)
                {
                    cam.transform.Rotate((Input.mousePosition.y - lookOrigin.y) * mouseLookSens, 0, 0);
                }
            }

            // The cursor is pinned again after reading, so the next frame's offset from lookOrigin
            // comes only from new movement.
            SetCursorPos(800, 400);

            
            
        }



        if (transform.position.x < -6)
        {
            mirror.SetActive(false);
        }
        else
        {
            mirror.SetActive(true);
        }






    }

    private void FixedUpdate()
    {

        // Setting win makes the time get written only once.
        if(transform.position.z > 16.5 && !win)
        {
            win = true;
            // Minutes are the truncated elapsed time divided by 60, and seconds are the remainder,
            // so 135.5 s shows as 2:15.5.
            time.text = decimal.Truncate((decimal)(Time.time - startTime) / 60).ToString() +  ":" + ((Time.time - startTime) % 60).ToString();
        }

        if (!testMode)
        {
            if (tg > 0)
            {
                if (Input.GetKey("w"))
                {
                    rb.velocity += transform.forward * movementSpeed * Time.deltaTime;
                }

                if (Input.GetKey("s"))
                {
                    rb.velocity -= transform.forward * movementSpeed * Time.deltaTime;
                }

                if (Input.GetKey("space"))
                {
                    // The jump is not scaled by deltaTime, and it is added on every physics step
                    // while space is held.
                    rb.velocity += jd.transform.forward * jumpPower;
                }
                if (Input.GetKey("d"))
                {
                    rb.velocity += sd.transform.forward * movementSpeed * Time.deltaTime;
                }

                if (Input.GetKey("a"))
                {
                    rb.velocity -= sd.transform.forward * movementSpeed * Time.deltaTime;
                }
            }
            else
            {
                if (Input.GetKey("w"))
                {
                    rb.velocity += transform.forward * movementSpeed * Time.deltaTime * .25f;
                }

                if (Input.GetKey("s"))
                {
                    rb.velocity -= transform.forward * movementSpeed * Time.deltaTime * .25f;
                }


                if (Input.GetKey("d"))
                {
                    rb.velocity += sd.transform.forward * movementSpeed * Time.deltaTime * .25f;
                }

                if (Input.GetKey("a"))
                {
                    rb.velocity -= sd.transform.forward * movementSpeed * Time.deltaTime * .25f;
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "PW")
        {
            // Gravity changes before AwayFromGravity so that the player is turned by the new
            // vector; bathroomDoor and the trigger's parent are then removed.
            Physics.gravity = new Vector3(0,0,.4f);
            AwayFromGravity();
            Destroy(bathroomDoor);
            Destroy(other.transform.parent.gameObject);


        }
    }
}

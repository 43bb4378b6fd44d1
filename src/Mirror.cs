/*
 * Each frame it turns toward the player, then negates its Euler angles and adds 180 degrees of
 * yaw. With lightReflect set, mirrorLight stays on only while the player is within 3 units on x
 * and 1 unit on z.
 */
using UnityEngine;

public class Mirror : MonoBehaviour
{
    public GameObject player;

    public GameObject mirrorLight;
    public bool lightReflect;
    // Update is called once per frame
    void Update()
    {
        transform.LookAt(player.transform.position);
        transform.rotation = Quaternion.Euler(-transform.rotation.eulerAngles + new Vector3(0,180,0));
        if (lightReflect)
        {
            if(MakePos(player.transform.position.x-transform.position.x) > 3 || MakePos(player.transform.position.z - transform.position.z) > 1)
            {
                mirrorLight.SetActive(false);
            }
            else
            {
                mirrorLight.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns the absolute value, so -2.5 gives 2.5.
    /// </summary>
    private float MakePos(float input)
    {
        if(input < 0)
        {
            input *= -1;
        }
        return input;
    }
}

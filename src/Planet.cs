using UnityEngine;

public class Planet : MonoBehaviour
{
    public float spinSpeed = 1;

    // Update is called once per frame
    void Update()
    {
        // spinSpeed is in degrees per second.
        transform.Rotate(0, spinSpeed * Time.deltaTime, 0); 
    }
}

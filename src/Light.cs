using UnityEngine;

public class Light : MonoBehaviour
{
    
    // Update is called once per frame
    void Update()
    {
        // Spins a full 360 degrees per second about the local Y axis, independent of frame rate.
        transform.Rotate(0, Time.deltaTime * 360, 0); 
    }
}

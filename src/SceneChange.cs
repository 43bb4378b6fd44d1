using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChange : MonoBehaviour
{
    float upTime = 3;
    // Update is called once per frame
    void Update()
    {
        // Time.time counts from application start, so the jump to scene 1 happens 3 seconds after
        // launch.
        if(Time.time > upTime)
        {
            SceneManager.LoadScene(1);
        }
    }
}

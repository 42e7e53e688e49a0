using UnityEngine;

public class Set_Resolution : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Screen.fullScreen = false;
        // Windowed at 1280x960, which is a 4:3 aspect ratio.
        Screen.SetResolution(1280, 960, false);
    }
}

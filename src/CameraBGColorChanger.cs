/*
 * Cycles the camera's background colour every frame, reversing each channel's step whenever that
 * channel reaches 0 or 1.
 */
using UnityEngine;

public class CameraBGColorChanger : MonoBehaviour
{
    private Camera thisCamera;
    private float redChange, greenChange, blueChange;

    // Start is called before the first frame update
    void Start()
    {
        thisCamera = GetComponent<Camera>();        
        // Only red gets a step; green and blue steps stay 0, so those channels never change.
        redChange = -0.005f;
    }

    // Update is called once per frame
    void Update()
    {
        thisCamera.backgroundColor = new Color(thisCamera.backgroundColor.r + redChange, thisCamera.backgroundColor.g + greenChange, thisCamera.backgroundColor.b + blueChange);
        ColorCheck();
    }

    private void ColorCheck()
    {
        // The step is per frame, not scaled by time, so at 0.005 per frame red crosses the full 0
        // to 1 range in about 200 frames before turning back.
        if (thisCamera.backgroundColor.r >= 1f || thisCamera.backgroundColor.r <= 0f)
        {
            redChange *= -1;
        }
        if (thisCamera.backgroundColor.g >= 1f || thisCamera.backgroundColor.g <= 0f)
        {
            greenChange *= -1;
        }
        if (thisCamera.backgroundColor.b >= 1f || thisCamera.backgroundColor.b <= 0f)
        {
            blueChange *= -1;
        }
    }
}

/*
 * Counts frames over each one-second interval of scaled time and shows that count. The displayed
 * value changes once per interval and reads 0 until the first interval ends.
 */
using UnityEngine;

using UnityEngine.UI;

using ZKWCryptoPlayerPrefs;

public class FramerateCounter : MonoBehaviour
{
    public Text fpsCounterText;
    
    private int fps = 0;
    private int frameCounter = 0;
    private float counterTimer = 1f;

    void Update ()
    {
        counterTimer -= Time.deltaTime;
        frameCounter++;
        
        if(counterTimer < 0f)
        {
            counterTimer = 1f;
            fps = frameCounter;
            frameCounter = 0;
        }

        fpsCounterText.text = "FPS: " + fps;
    }
}

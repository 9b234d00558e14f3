using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the average of per-frame rates over each updateInterval seconds.
/// </summary>
public class Fps : MonoBehaviour
{

    // Attach this to a Text to make a frames/second indicator.
    //
    // It calculates frames/second over each updateInterval,
    // so the display does not keep changing wildly.
    //
    // It is also fairly accurate at very low FPS counts (<10).
    // We do this not by simply counting frames per interval, but
    // by accumulating FPS for each frame. This way we end up with
    // correct overall FPS even if the interval renders something like
    // 5.5 frames.


    private float updateInterval = 0.5F;
    public Text guiText;

    private float accum = 0; // FPS accumulated over the interval
    private float frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval

    void Start()
    {
        // Without a Text target the component disables itself and Update never runs.
        if (!guiText)
        {
            enabled = false;
            return;
        }
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // deltaTime is scaled by timeScale, so this gives the unscaled rate. For example, with
        // timeScale 0.5 and a real 1/60 s frame, 0.5/(1/120) = 60.
        accum += (Time.timeScale / Time.deltaTime);
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            guiText.text = string.Empty + (accum / frames).ToString("f2");

            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }

}

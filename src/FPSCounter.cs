using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    [SerializeField]
    private Text text = null;
    [SerializeField]
    private float updateInterval = 0.5F;

    private float accum = 0.0F;

    private int frames = 0;

    private float timeleft;

    private float fps = 0;

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Each frame adds timeScale over deltaTime. At timeScale 0, deltaTime is 0 too, and the
        // frame adds 0.
        accum += Time.deltaTime > 0 ? Time.timeScale / Time.deltaTime : 0;
        ++frames;

        // timeleft starts at 0, so the first frame reports at once.
        if (0.0f < timeleft) return;

        fps = accum / frames;
        timeleft = updateInterval;
        accum = 0.0f;
        frames = 0;

        text.text = "FPS : " + fps.ToString("f2");
    }
}

/*
 * Measures the frame rate and shows it on the attached GUIText. A coroutine started once in Start
 * repeatedly reads the frame counter and real time, waits `frequency` seconds, then divides frames
 * elapsed by real seconds elapsed and keeps the rounded result in FramesPerSec.
 */
using UnityEngine;
using System.Collections;
 
[RequireComponent(typeof(GUIText))]
public class HUDFPS2 : MonoBehaviour
{
    public float frequency = 0.5f;
    public int FramesPerSec { get; protected set; }
 
    void Start()
    {
        StartCoroutine(FPS());
    }
 
    private IEnumerator FPS()
    {
        for (;;)
        {
            // Capture frame-per-second
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;
         
            // Display it
            FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
            // For example, 31 frames over 0.52 s gives 59.6, which is shown as "60 fps".
            gameObject.GetComponent<GUIText>().text = FramesPerSec.ToString() + " fps";
        }
    }
}

using UnityEngine;

public class TargetFrameRate : MonoBehaviour {

    public int target = 60;

    // Use this for initialization
    void Start () {
        // vSync must be off, or it overrides Application.targetFrameRate.
        QualitySettings.vSyncCount = 0;
    }

    // Update is called once per frame
    void Update () {
        // The check runs every frame, so a change to target in the inspector or from code applies
        // on the next frame.
        if(target != Application.targetFrameRate)
        {
            Application.targetFrameRate = target;
        }
    }
}

using UnityEngine;
using DG.Tweening;

public class Tweens : MonoBehaviour
{

    internal static void animateCollectibleWithPunch(GameObject objectToAnimate, float defaultScale, string itemIDforTween = "", float delayed = 0.0f)
    {
        // With an id, only tweens carrying that id are killed; without one, every tween on the
        // object's transform is rewound and killed.
        if (itemIDforTween != "")
        {
            objectToAnimate.transform.DORewind(false);
            DOTween.Kill(itemIDforTween, false);
        }
        else
        {
            DOTween.Rewind(objectToAnimate.transform, true);
            objectToAnimate.transform.DOKill(false);
        }
        // The punch is added relative to the current scale, so rewinding first stops repeated
        // punches from compounding.
        objectToAnimate.transform.DOPunchScale(new Vector3(defaultScale, defaultScale, 0f), 1.0f, 4, 0.7f).
                                SetId(itemIDforTween).
                                SetDelay(delayed);
    }
}

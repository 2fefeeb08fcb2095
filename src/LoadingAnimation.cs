/*
 * Tweens its own object's scale to 1.2 in x and y over half a second.
 */
using UnityEngine;

public class LoadingAnimation : MonoBehaviour
{
    public void Animation()
    {
        LeanTween.scale(gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeInOutSine);
    }
}

// Stand-in for LeanTween, an outside tweening library that no registry serves: the calls the scripts make.
// There is no clock here, so a tween ends at once: it sets its target value, and setOnComplete then runs its action.
using System;
using UnityEngine;

public enum LeanTweenType { easeInOutSine, easeInBack }

public class LTDescr
{
    public LTDescr setEase(LeanTweenType easeType) => this;

    public LTDescr setUseEstimatedTime(bool useEstimatedTime) => this;

    public LTDescr setOnComplete(Action onComplete)
    {
        onComplete();
        return this;
    }
}

public class LeanTween
{
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        var position = gameObject.transform.localPosition;
        position.x = to;
        gameObject.transform.localPosition = position;
        return new LTDescr();
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        gameObject.transform.localScale = to;
        return new LTDescr();
    }
}

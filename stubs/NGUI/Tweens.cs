// Stand-in for NGUI's tweens: a UITweener runs from its start to its end value over `duration`
// seconds after `delay`, in scaled or unscaled time, applies the value each frame, then calls its
// finished callbacks and disables itself. TweenAlpha fades the rects on its object, TweenPosition
// moves it and TweenScale scales it.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();
}

public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;

    readonly List<EventDelegate.Callback> finished = new List<EventDelegate.Callback>();
    float time;

    public void AddOnFinished(EventDelegate.Callback callback) { finished.Add(callback); }
    public void ResetToBeginning() { time = 0f; Sample(0f); }
    public void PlayForward() { enabled = true; }

    protected void Update()
    {
        time += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (time < delay) return;
        float factor = duration > 0f ? Mathf.Clamp01((time - delay) / duration) : 1f;
        Sample(factor);
        if (factor < 1f) return;
        enabled = false;
        foreach (EventDelegate.Callback callback in finished.ToArray()) callback();
    }

    /// <summary>Applies the value at this point (0 = start, 1 = end).</summary>
    protected abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    protected override void Sample(float factor)
    {
        foreach (UIRect rect in GetComponents<UIRect>()) rect.alpha = Mathf.Lerp(from, to, factor);
    }

    /// <summary>Fades the object from its current alpha to `alpha` over `duration` seconds.</summary>
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = go.GetComponent<TweenAlpha>();
        if (!tween) tween = go.AddComponent<TweenAlpha>();
        UIRect[] rects = go.GetComponents<UIRect>();
        tween.from = rects.Length > 0 ? rects[0].alpha : 1f;
        tween.to = alpha;
        tween.duration = duration;
        tween.ResetToBeginning();
        tween.PlayForward();
        return tween;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void Sample(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

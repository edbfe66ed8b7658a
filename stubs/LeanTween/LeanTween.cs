// Stand-in for LeanTween: tweens of a GameObject's local position and scale that run over frames
// (scaled time, or unscaled when asked), ease, and call their completion once at the end.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutBounce, easeOutBack, easeInBack, easeOutCubic, easeInCubic, easeInOutSine, easeInOutQuart }

public class LTDescr
{
    internal GameObject target;
    internal Func<Vector3> from;
    internal Action<Vector3> apply;
    internal Vector3 start, to;
    internal float duration, delay, elapsed;
    internal bool unscaled, begun;
    internal LeanTweenType ease;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
    public LTDescr setDelay(float seconds) { delay = seconds; return this; }
    public LTDescr setOnComplete(Action action) { onComplete = action; return this; }
    public LTDescr setIgnoreTimeScale(bool ignore) { unscaled = ignore; return this; }

    /// <summary>Advances the tween; true when it has finished.</summary>
    internal bool Tick()
    {
        if (!target) return true;
        float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0f) { delay -= dt; return false; }
        if (!begun) { begun = true; start = from(); }
        elapsed += dt;
        float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        apply(start + (to - start) * Ease(t));
        if (t < 1f) return false;
        onComplete?.Invoke();
        return true;
    }

    float Ease(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutBack: { float s = 1.70158f; t -= 1f; return t * t * ((s + 1f) * t + s) + 1f; }
            case LeanTweenType.easeInBack: { float s = 1.70158f; return t * t * ((s + 1f) * t - s); }
            case LeanTweenType.easeOutCubic: t -= 1f; return t * t * t + 1f;
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            case LeanTweenType.easeInOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * (float)Math.Pow(t - 1f, 4);
            case LeanTweenType.easeOutBounce:
                if (t < 1f / 2.75f) return 7.5625f * t * t;
                if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
            default: return t;
        }
    }
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;

    /// <summary>
    /// The count is ignored here, so any number of tweens can run at once, unlike LeanTween, whose
    /// init sizes its pool of tweens to that count and refuses new tweens once the pool is full.
    /// </summary>
    public static void init(int maxSimultaneousTweens) { }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform;
        return Add(go, () => t.localScale, v => t.localScale = v, to, time);
    }
    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform;
        return Add(go, () => t.localPosition, v => t.localPosition = v, to, time);
    }
    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Add(go, () => new Vector3(t.localPosition.x, 0f, 0f), v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z), new Vector3(to, 0f, 0f), time);
    }
    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Add(go, () => new Vector3(0f, t.localPosition.y, 0f), v => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z), new Vector3(0f, to, 0f), time);
    }
    public static void cancel(GameObject go) { tweens.RemoveAll(d => d.target == go); }

    static LTDescr Add(GameObject go, Func<Vector3> from, Action<Vector3> apply, Vector3 to, float time)
    {
        if (!runner)
        {
            var host = new GameObject("LeanTween");
            DontDestroyOnLoad(host);
            runner = host.AddComponent<LeanTween>();
        }
        var d = new LTDescr { target = go, from = from, apply = apply, to = to, duration = time };
        tweens.Add(d);
        return d;
    }

    void Update()
    {
        foreach (var d in tweens.ToArray()) if (tweens.Contains(d) && d.Tick()) tweens.Remove(d);
    }
}

// Replacement for the LeanTween tweening plug-in: the calls the game scripts make, done plainly.
// Tweens advance each frame with game time, end at their target, and drop when their object goes.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, once, clamp, pingPong }

public class LTDescr
{
    internal GameObject target;
    internal Func<Action<float>> begin;
    internal Action<float> apply;
    internal Action<float> onUpdate;
    internal Action onComplete;
    internal float time, delay, passed;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal bool loop, paused;
    internal int pingPongs = -1;

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
    /// <summary>
    /// The loop type is ignored, so any call, pingPong included, makes the tween restart from its
    /// start value forever, whereas LeanTween follows the type it is given.
    /// </summary>
    public LTDescr setLoopType(LeanTweenType loopType) { loop = true; return this; }
    public LTDescr setLoopPingPong(int loops) { pingPongs = loops; return this; }

    float Eased(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutQuad: return t * (2 - t);
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
            default: return t;
        }
    }

    /// <summary>Advances the tween; true once it has ended.</summary>
    internal bool Advance(float dt)
    {
        if (!target) return true;
        if (paused) return false;
        if (delay > 0) { delay -= dt; return false; }
        if (apply == null) apply = begin();
        passed += dt;
        float span = pingPongs >= 0 ? time * 2 : time;
        float t = span <= 0 ? 1 : Mathf.Clamp01(passed / span);
        float ratio = pingPongs >= 0 ? (t <= 0.5f ? t * 2 : 2 - t * 2) : t;
        apply(Eased(ratio));
        if (t < 1) return false;
        if (loop) { passed = 0; return false; }
        if (pingPongs > 1) { pingPongs--; passed = 0; return false; }
        onComplete?.Invoke();
        return true;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static bool hooked;

    static LTDescr Add(GameObject target, float time, Func<Action<float>> begin)
    {
        if (!hooked) { Engine.Tick += Update; hooked = true; }
        var d = new LTDescr { target = target, time = time, begin = begin };
        tweens.Add(d);
        return d;
    }

    static void Update()
    {
        foreach (LTDescr d in tweens.ToArray()) { if (d.Advance(Time.deltaTime)) tweens.Remove(d); }
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr d = null;
        d = Add(gameObject, time, () => r => d.onUpdate?.Invoke(from + (to - from) * r));
        return d;
    }

    /// <summary>Fades the alpha of the object's sprite.</summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        var sr = gameObject.GetComponent<SpriteRenderer>();
        return Add(gameObject, time, () =>
        {
            float from = sr != null ? sr.color.a : 1;
            return r => { if (sr != null) { Color c = sr.color; c.a = from + (to - from) * r; sr.color = c; } };
        });
    }

    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        var sr = gameObject.GetComponent<SpriteRenderer>();
        return Add(gameObject, time, () =>
        {
            Color from = sr != null ? sr.color : to;
            return r => { if (sr != null) sr.color = Color.Lerp(from, to, r); };
        });
    }

    public static LTDescr moveY(RectTransform rectTrans, float to, float time)
    {
        return Add(rectTrans.gameObject, time, () =>
        {
            float from = rectTrans.anchoredPosition.y;
            return r => rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, from + (to - from) * r);
        });
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) { return scale(rectTrans.gameObject, to, time); }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            Vector3 from = t.localScale;
            return r => t.localScale = from + (to - from) * r;
        });
    }

    public static void pause(GameObject gameObject) { foreach (LTDescr d in tweens) if (d.target == gameObject) d.paused = true; }
    public static void resume(GameObject gameObject) { foreach (LTDescr d in tweens) if (d.target == gameObject) d.paused = false; }
}

// Stand-in for the LeanTween tweening library: a small tween engine run on the engine's frames,
// with only the members the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only these three ease types exist here, and notUsed eases linearly, as linear does; the real
/// LeanTweenType also has many more, such as easeOutQuad and easeOutBack.
/// </summary>
public enum LeanTweenType
{
    notUsed,
    linear,
    easeInOutQuad
}

public class LTDescr
{
    const float Eps = 0.0001f;

    internal GameObject go;
    internal bool hasObject;
    internal bool done;
    internal Action begin;
    internal Action<float> apply;
    internal Action<float> onUpdateFloat;
    internal Action<Color> onUpdateColor;

    readonly int id;
    readonly float time;
    float delay;
    float elapsed;
    bool started;
    int legs = 1;
    int legsDone;
    LeanTweenType ease = LeanTweenType.linear;
    Action onStart;
    Action onComplete;

    internal LTDescr(int id, GameObject go, float time)
    {
        this.id = id;
        this.go = go;
        hasObject = !ReferenceEquals(go, null);
        this.time = time;
    }

    public int uniqueId
    {
        get { return id; }
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        legs = -1;
        return this;
    }

    public LTDescr setLoopPingPong(int loops)
    {
        legs = loops > 0 ? loops * 2 : -1;
        return this;
    }

    public LTDescr setOnStart(Action onStart)
    {
        this.onStart = onStart;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        onUpdateFloat = onUpdate;
        return this;
    }

    public LTDescr setOnUpdate(Action<Color> onUpdate)
    {
        onUpdateColor = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    // One frame of this tween; a destroyed object ends it without callbacks.
    internal void Step(float dt)
    {
        if (hasObject && go == null)
        {
            done = true;
            return;
        }
        if (!started)
        {
            delay -= dt;
            if (delay > Eps)
                return;
            dt = Mathf.Max(0, -delay);
            started = true;
            if (begin != null)
                begin();
            if (onStart != null)
                onStart();
            if (done || (hasObject && go == null))
            {
                done = true;
                return;
            }
        }

        elapsed += dt;
        bool legOver = elapsed >= time - Eps;
        float p = legOver ? 1f : elapsed / time;
        float e = Ease(p);
        apply(legsDone % 2 == 0 ? e : 1f - e);
        if (done || !legOver)
            return;

        legsDone++;
        if (legs >= 0 && legsDone >= legs)
        {
            done = true;
            if (onComplete != null)
                onComplete();
            return;
        }
        elapsed = Mathf.Max(0, elapsed - time);
    }

    float Ease(float p)
    {
        if (p >= 1f)
            return 1f;
        if (ease == LeanTweenType.easeInOutQuad)
            return p < 0.5f ? 2f * p * p : 1f - (2f - 2f * p) * (2f - 2f * p) / 2f;
        return p;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int lastId;

    static LeanTween()
    {
        Engine.FrameUpdated += Update;
        Engine.SceneUnloading += cancelAll;
    }

    // Tweens added during the loop begin next frame; cancelled ones are skipped and removed after.
    static void Update()
    {
        float dt = Time.deltaTime;
        int count = tweens.Count;
        for (int i = 0; i < count; i++)
        {
            if (!tweens[i].done)
                tweens[i].Step(dt);
        }
        tweens.RemoveAll(d => d.done);
    }

    static LTDescr Add(GameObject go, float time)
    {
        LTDescr d = new LTDescr(++lastId, go, time);
        tweens.Add(d);
        return d;
    }

    static float L(float a, float b, float t)
    {
        return t >= 1f ? b : a + (b - a) * t;
    }

    static Vector3 L(Vector3 a, Vector3 b, float t)
    {
        return new Vector3(L(a.x, b.x, t), L(a.y, b.y, t), L(a.z, b.z, t));
    }

    // The angle equivalent to 'from' that lies within 180 degrees of 'to'.
    static float Nearest(float from, float to)
    {
        float d = (from - to) % 360f;
        if (d > 180f)
            d -= 360f;
        else if (d < -180f)
            d += 360f;
        return to + d;
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        LTDescr d = Add(go, time);
        Vector3 from = Vector3.zero;
        d.begin = () => from = go.transform.position;
        d.apply = t => go.transform.position = L(from, to, t);
        return d;
    }

    public static LTDescr moveX(GameObject go, float to, float time)
    {
        LTDescr d = Add(go, time);
        float from = 0;
        d.begin = () => from = go.transform.position.x;
        d.apply = t =>
        {
            Vector3 p = go.transform.position;
            go.transform.position = new Vector3(L(from, to, t), p.y, p.z);
        };
        return d;
    }

    public static LTDescr moveY(GameObject go, float to, float time)
    {
        LTDescr d = Add(go, time);
        float from = 0;
        d.begin = () => from = go.transform.position.y;
        d.apply = t =>
        {
            Vector3 p = go.transform.position;
            go.transform.position = new Vector3(p.x, L(from, to, t), p.z);
        };
        return d;
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        LTDescr d = Add(go, time);
        Vector3 from = Vector3.zero;
        d.begin = () => from = go.transform.localPosition;
        d.apply = t => go.transform.localPosition = L(from, to, t);
        return d;
    }

    public static LTDescr rotateZ(GameObject go, float to, float time)
    {
        return Rotate(go, to, time, true);
    }

    public static LTDescr rotateY(GameObject go, float to, float time)
    {
        return Rotate(go, to, time, false);
    }

    // Turns the local euler angle z (or y), keeping the other two as they were at the start.
    static LTDescr Rotate(GameObject go, float to, float time, bool aroundZ)
    {
        LTDescr d = Add(go, time);
        Vector3 e0 = Vector3.zero;
        float from = 0;
        d.begin = () =>
        {
            e0 = go.transform.localEulerAngles;
            from = Nearest(aroundZ ? e0.z : e0.y, to);
        };
        d.apply = t =>
        {
            float a = L(from, to, t);
            go.transform.localEulerAngles = aroundZ ? new Vector3(e0.x, e0.y, a) : new Vector3(e0.x, a, e0.z);
        };
        return d;
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        LTDescr d = Add(go, time);
        Vector3 from = Vector3.zero;
        d.begin = () => from = go.transform.localScale;
        d.apply = t => go.transform.localScale = L(from, to, t);
        return d;
    }

    public static LTDescr alpha(GameObject go, float to, float time)
    {
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        return Alpha(go, sr, sr == null ? go.GetComponent<Image>() : null, to, time);
    }

    public static LTDescr alpha(RectTransform rt, float to, float time)
    {
        return Alpha(rt.gameObject, null, rt.GetComponent<Image>(), to, time);
    }

    static LTDescr Alpha(GameObject go, SpriteRenderer sr, Image img, float to, float time)
    {
        LTDescr d = Add(go, time);
        float from = 0;
        d.begin = () => from = sr != null ? sr.color.a : img != null ? img.color.a : 0;
        d.apply = t =>
        {
            if (sr != null)
            {
                Color c = sr.color;
                sr.color = new Color(c.r, c.g, c.b, L(from, to, t));
            }
            else if (img != null)
            {
                Color c = img.color;
                img.color = new Color(c.r, c.g, c.b, L(from, to, t));
            }
        };
        return d;
    }

    public static LTDescr color(GameObject go, Color to, float time)
    {
        LTDescr d = Add(go, time);
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        Color from = Color.white;
        d.begin = () =>
        {
            if (sr != null)
                from = sr.color;
        };
        d.apply = t =>
        {
            Color c = new Color(L(from.r, to.r, t), L(from.g, to.g, t), L(from.b, to.b, t), L(from.a, to.a, t));
            if (sr != null)
                sr.color = c;
            if (d.onUpdateColor != null)
                d.onUpdateColor(c);
        };
        return d;
    }

    public static LTDescr value(float from, float to, float time)
    {
        LTDescr d = Add(null, time);
        d.apply = t =>
        {
            if (d.onUpdateFloat != null)
                d.onUpdateFloat(L(from, to, t));
        };
        return d;
    }

    public static void cancel(int id)
    {
        foreach (LTDescr d in tweens)
        {
            if (d.uniqueId == id)
                d.done = true;
        }
    }

    public static void cancelAll()
    {
        foreach (LTDescr d in tweens)
            d.done = true;
    }
}

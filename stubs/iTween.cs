// Stand-in for iTween: a small working replacement with the tweens, keys and callbacks the game scripts use.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutExpo, easeOutBack }
    public enum LoopType { none, loop, pingPong }

    enum Kind { Move, Scale, Punch, Fade }

    Kind kind;
    Hashtable args;
    float duration, elapsed;
    EaseType ease;
    LoopType loop;
    bool isLocal, unscaled, begun, dead;
    Vector3 from, to;
    Vector3? punchBase;
    Renderer fadeRenderer;

    public static Hashtable Hash(params object[] pairs)
    {
        var table = new Hashtable();
        for (int i = 0; i < pairs.Length; i += 2)
            table[pairs[i]] = pairs[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.Punch); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Fade); }

    // Ends every tween on the object; no oncomplete is sent. A shaking punch is put back where it was.
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (tween.dead)
                continue;
            if (tween.kind == Kind.Punch && tween.begun)
                tween.transform.localScale = tween.from;
            tween.End();
        }
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        args = args ?? new Hashtable();
        Vector3? settleAt = null;
        foreach (iTween old in target.GetComponents<iTween>())
        {
            if (old.dead || old.kind != kind)
                continue;
            // A punch replacing a punch settles where the first one would have, not mid-shake.
            if (kind == Kind.Punch)
                settleAt = old.begun ? old.from : old.punchBase;
            old.End();
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        // Only the keys read in this method and in Begin and Update take effect, so a delay
        // argument is ignored here. The real iTween waits out the delay before starting.
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.ease = args["easetype"] is EaseType e ? e : EaseType.easeOutExpo;
        tween.loop = args["looptype"] is LoopType l ? l : LoopType.none;
        tween.isLocal = args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"]);
        tween.unscaled = args.ContainsKey("ignoretimescale") && Convert.ToBoolean(args["ignoretimescale"]);
        tween.punchBase = settleAt;
    }

    void End()
    {
        dead = true;
        Destroy(this);
    }

    // Start values are read when the tween first runs.
    void Begin()
    {
        begun = true;
        switch (kind)
        {
            case Kind.Move:
                from = isLocal ? transform.localPosition : transform.position;
                // Only the x, y and z keys set the target here. The real MoveTo also accepts a
                // position argument.
                to = Axes(from);
                break;
            case Kind.Scale:
                from = transform.localScale;
                to = args["scale"] is Vector3 scale ? scale : Axes(from);
                break;
            case Kind.Punch:
                from = punchBase ?? transform.localScale;
                to = new Vector3(Amount("x"), Amount("y"), Amount("z"));
                break;
            case Kind.Fade:
                // Only this object's own Renderer fades here. The real FadeTo also fades its
                // children unless includechildren is false.
                fadeRenderer = GetComponent<Renderer>();
                Material material = fadeRenderer != null ? fadeRenderer.material : null;
                from = new Vector3(material != null ? material.color.a : 1f, 0, 0);
                to = new Vector3(args.ContainsKey("alpha") ? Convert.ToSingle(args["alpha"]) : 0f, 0, 0);
                break;
        }
    }

    Vector3 Axes(Vector3 current)
    {
        return new Vector3(
            args.ContainsKey("x") ? Convert.ToSingle(args["x"]) : current.x,
            args.ContainsKey("y") ? Convert.ToSingle(args["y"]) : current.y,
            args.ContainsKey("z") ? Convert.ToSingle(args["z"]) : current.z);
    }

    float Amount(string axis)
    {
        return args.ContainsKey(axis) ? Convert.ToSingle(args[axis]) : 0f;
    }

    void Update()
    {
        if (dead)
            return;
        if (!begun)
            Begin();
        elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        float phase = duration > 0 ? elapsed / duration : 1f;
        if (loop == LoopType.loop)
        {
            Apply(phase % 1f);
        }
        else if (loop == LoopType.pingPong)
        {
            float cycle = phase % 2f;
            Apply(cycle <= 1f ? cycle : 2f - cycle);
        }
        else if (phase < 1f)
        {
            Apply(phase);
        }
        else
        {
            Apply(1f);
            End();
            if (args["oncomplete"] is string method)
            {
                GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
                receiver.SendMessage(method, args["oncompleteparams"]);
            }
        }
    }

    void Apply(float t)
    {
        switch (kind)
        {
            case Kind.Move:
                Vector3 position = Vector3.LerpUnclamped(from, to, Ease(t));
                if (isLocal)
                    transform.localPosition = position;
                else
                    transform.position = position;
                break;
            case Kind.Scale:
                transform.localScale = Vector3.LerpUnclamped(from, to, Ease(t));
                break;
            case Kind.Punch:
                // A decaying sine: two swings out, back to the start scale at t == 1.
                float shake = t >= 1f ? 0f : Mathf.Sin(t * Mathf.PI * 4f) * (1f - t);
                transform.localScale = from + to * shake;
                break;
            case Kind.Fade:
                if (fadeRenderer == null || fadeRenderer.material == null)
                    break;
                Color color = fadeRenderer.material.color;
                color.a = Mathf.Lerp(from.x, to.x, Ease(t));
                fadeRenderer.material.color = color;
                break;
        }
    }

    float Ease(float t)
    {
        switch (ease)
        {
            case EaseType.linear:
                return t;
            case EaseType.easeOutBack:
                const float s = 1.70158f;
                t -= 1f;
                return t * t * ((s + 1f) * t + s) + 1f;
            default:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }
}

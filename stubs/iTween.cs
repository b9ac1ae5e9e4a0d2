// Stand-in of the third-party iTween script (no registry serves it), written for this project:
// MoveTo, ScaleTo and ScaleAdd with linear easing, "delay", "time", "islocal" and looptype loop.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutBack, easeInBack }

    public enum LoopType { none, loop }

    string kind;
    Hashtable args;
    float delay, duration, elapsed;
    bool begun;
    Vector3 from, to;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }

    public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, "scaleadd", args); }

    static void Launch(GameObject target, string kind, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.delay = Number("delay", args, 0);
        tween.duration = Number("time", args, 1);
    }

    static float Number(string key, Hashtable args, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    bool Local { get { return kind != "move" || true.Equals(args["islocal"]); } }

    Vector3 Current { get { return kind != "move" ? transform.localScale : Local ? transform.localPosition : transform.position; } }

    void Apply(Vector3 value)
    {
        if (kind != "move") transform.localScale = value;
        else if (Local) transform.localPosition = value;
        else transform.position = value;
    }

    void Update()
    {
        if (delay > 0) { delay -= Time.deltaTime; return; }
        if (!begun)
        {
            begun = true;
            from = Current;
            if (kind == "scaleadd") to = from + (Vector3)args["amount"];
            else if (args.ContainsKey("scale")) to = (Vector3)args["scale"];
            else if (args.ContainsKey("position")) to = (Vector3)args["position"];
            else to = new Vector3(Number("x", args, from.x), Number("y", args, from.y), Number("z", args, from.z));
        }
        elapsed += Time.deltaTime;
        // Easing is always linear here; iTween reads an easetype argument and defaults to
        // easeOutExpo.
        float progress = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
        Apply(Vector3.Lerp(from, to, progress));
        if (progress < 1) return;
        if (LoopType.loop.Equals(args["looptype"])) { elapsed = 0; Apply(from); }
        else Destroy(this);
    }
}

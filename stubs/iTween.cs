// Stand-in for the iTween tween library (no registry serves it): a small working replacement of the calls the
// scripts make. Each tween is a component on its object that moves, turns, scales or changes a value frame by
// frame (linear easing), with onupdate/oncomplete callbacks by method name and pingPong looping.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private enum Kind { Move, Rotate, Scale, Value, Audio }

    private Kind kind;
    private Hashtable args;
    private float duration;
    private float elapsed;
    private bool begun;
    private bool paused;
    private bool pingPong;
    private bool local;
    private Vector3 from, to;
    private float fromValue, toValue;
    private AudioSource audioSource;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        // An odd-length list silently loses its last item here, whereas iTween's Hash logs an
        // error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

    public static void AudioTo(GameObject target, Hashtable args) { Launch(target, Kind.Audio, args); }

    public static int Count(GameObject target) { return target.GetComponents<iTween>().Length; }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) Destroy(tween);
    }

    public static void Pause(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) tween.paused = true;
    }

    public static void Resume(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) tween.paused = false;
    }

    private static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        args = Copy(args);
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        // Only time is read at launch; keys that iTween honours, such as delay, easetype and
        // speed, are ignored, so every tween starts on its first frame and runs at a steady rate.
        tween.duration = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.pingPong = "pingPong".Equals(args["looptype"]?.ToString(), StringComparison.OrdinalIgnoreCase);
    }

    private static Hashtable Copy(Hashtable args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry e in args) table[e.Key] = e.Value;
        return table;
    }

    private void Begin()
    {
        begun = true;
        local = args.Contains("islocal") && Convert.ToBoolean(args["islocal"]);
        switch (kind)
        {
            case Kind.Move:
                from = local ? transform.localPosition : transform.position;
                // The target comes only from x, y, z and, for moves, position; iTween also accepts
                // rotation and scale keys for RotateTo and ScaleTo, which have no effect here.
                to = args.Contains("position") ? (Vector3)args["position"] : Axes(from);
                break;
            case Kind.Rotate:
                from = local ? transform.localEulerAngles : transform.eulerAngles;
                to = Axes(from);
                break;
            case Kind.Scale:
                from = transform.localScale;
                to = Axes(from);
                break;
            case Kind.Value:
                // Only float values are tweened; iTween's ValueTo also accepts vectors, colours
                // and rects.
                fromValue = Convert.ToSingle(args["from"]);
                toValue = Convert.ToSingle(args["to"]);
                break;
            case Kind.Audio:
                audioSource = (AudioSource)args["audiosource"] ?? GetComponent<AudioSource>();
                fromValue = audioSource.volume;
                toValue = Convert.ToSingle(args["volume"]);
                break;
        }
    }

    private Vector3 Axes(Vector3 current)
    {
        return new Vector3(
            args.Contains("x") ? Convert.ToSingle(args["x"]) : current.x,
            args.Contains("y") ? Convert.ToSingle(args["y"]) : current.y,
            args.Contains("z") ? Convert.ToSingle(args["z"]) : current.z);
    }

    private void Update()
    {
        if (paused) return;
        if (!begun) Begin();
        elapsed += Time.deltaTime;
        float t = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
        Apply(t);
        if (t < 1f) return;
        if (pingPong)
        {
            elapsed = 0f;
            (from, to) = (to, from);
            (fromValue, toValue) = (toValue, fromValue);
            return;
        }
        Destroy(this);
        if (args["oncomplete"] is string complete)
            Target("oncompletetarget").SendMessage(complete, args["oncompleteparams"]);
    }

    private GameObject Target(string key)
    {
        return args[key] as GameObject ?? gameObject;
    }

    private void Apply(float t)
    {
        switch (kind)
        {
            case Kind.Move:
                if (local) transform.localPosition = Vector3.Lerp(from, to, t);
                else transform.position = Vector3.Lerp(from, to, t);
                break;
            case Kind.Rotate:
                if (local) transform.localEulerAngles = Vector3.Lerp(from, to, t);
                else transform.eulerAngles = Vector3.Lerp(from, to, t);
                break;
            case Kind.Scale:
                transform.localScale = Vector3.Lerp(from, to, t);
                break;
            case Kind.Value:
                float value = Mathf.Lerp(fromValue, toValue, t);
                if (args["onupdate"] is string update) Target("onupdatetarget").SendMessage(update, value);
                break;
            case Kind.Audio:
                audioSource.volume = Mathf.Lerp(fromValue, toValue, t);
                break;
        }
    }
}

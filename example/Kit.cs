/*
 * Supplies the small builders that the scene code in the partial Scene class chains together. Each
 * helper creates an object with Go (a plain transform) or Ui (a RectTransform), adds one
 * component, sets a few fields and returns that component so the caller can keep configuring it.
 * The UI helpers build on Ui, the collider helpers share Collide, and Effect and Path build on Go.
 * HoldButton carries the two events that the command loop's down and up commands invoke.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A button held down and released (the fire button), as an event trigger on a UI object.
/// </summary>
public class HoldButton : MonoBehaviour
{
    /// <summary>
    /// Both events start as empty instances, so invoking one that has no listener does nothing
    /// instead of failing on null.
    /// </summary>
    public UnityEvent down = new UnityEvent(), up = new UnityEvent();
}

/// <summary>
/// Small helpers for building a scene in code: objects, UI, prefabs and placeholder clips.
/// </summary>
public static partial class Scene
{
    /// <summary>
    /// The cannon's enemy mask is built as 1 &lt;&lt; 8, which is bit value 256.
    /// </summary>
    public const int EnemyLayer = 8;

    static GameObject Go(string name, Transform parent = null, Vector3? pos = null, Vector3? euler = null)
    {
        GameObject go = new GameObject(name);
        // With worldPositionStays false, the local values set next are relative to the parent.
        // With no parent they are world values.
        if (parent != null) go.transform.SetParent(parent, false);
        // A null pos or euler gives the origin or no rotation.
        go.transform.localPosition = pos ?? Vector3.zero;
        go.transform.localRotation = Quaternion.Euler(euler ?? Vector3.zero);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        // The object is created with a RectTransform from the start, so the casts to RectTransform
        // in Bar always succeed.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        // Inactive UI is still built and parented. The command loop reports taps on it as not
        // shown.
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Add<Text>(Ui(name, parent));
        t.text = text;
        // Every label shares the one defaultFont instance.
        t.font = defaultFont;
        return t;
    }

    static Image Img(string name, Transform parent, bool active = true)
    {
        return Add<Image>(Ui(name, parent, active));
    }

    static Button Btn(string name, Transform parent, Action onClick, bool active = true)
    {
        Button b = Add<Button>(Ui(name, parent, active));
        // The command loop's click invokes onClick only while the Button is enabled.
        b.onClick.AddListener(onClick);
        return b;
    }

    static AnimationClip Clip(string name, float length, bool loop = false) { return new AnimationClip(name, length, loop); }

    static Animator Anim(GameObject go, params AnimationClip[] clips)
    {
        Animator a = Add<Animator>(go);
        // Each clip becomes a state, in the order given.
        foreach (AnimationClip c in clips) a.AddState(c);
        return a;
    }

    static T Collide<T>(GameObject go, bool trigger, string tag = null) where T : Collider
    {
        T c = Add<T>(go);
        c.isTrigger = trigger;
        // A null tag leaves the object's tag as it is. A given tag applies to the whole
        // GameObject, not only this collider.
        if (tag != null) go.tag = tag;
        return c;
    }

    static SphereCollider Sphere(GameObject go, float radius, bool trigger = true, string tag = null)
    {
        SphereCollider c = Collide<SphereCollider>(go, trigger, tag);
        c.radius = radius;
        return c;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger = true, string tag = null)
    {
        BoxCollider c = Collide<BoxCollider>(go, trigger, tag);
        c.size = size;
        return c;
    }

    static Renderer Mesh(GameObject go, Vector3 size)
    {
        Renderer r = Add<MeshRenderer>(go);
        r.size = size;
        // Each mesh gets its own new material named after its object, so no two objects share one
        // here.
        r.sharedMaterial = new Material(go.name);
        return r;
    }

    static UIBarFill Bar(string name, Transform parent, float max, bool startFull)
    {
        GameObject go = Ui(name, parent);
        UIBarFill bar = Add<UIBarFill>(go);
        // Only the Fill child is sized, to 200 by 20. FillDelayed keeps its default size.
        RectTransform fill = (RectTransform)Ui("Fill", go.transform).transform;
        fill.sizeDelta = new Vector2(200, 20);
        bar.fill = fill;
        bar.fillDelayed = (RectTransform)Ui("FillDelayed", go.transform).transform;
        bar.maxValue = max;
        bar.startFull = startFull;
        bar.incrementSpeed = max;
        return bar;
    }

    static GameObject Prefab(GameObject go) { return Engine.MakeAsset(go); }

    /// <summary>A prefab with a particle system, for effects.</summary>
    static GameObject Effect(string name)
    {
        GameObject go = Go(name);
        Add<ParticleSystem>(go);
        return Prefab(go);
    }

    static AnimationCurve Curve(params float[] timeValues)
    {
        // Arguments are read as time, value pairs. A trailing odd value is dropped by the integer
        // division, so 5 numbers give 2 keys.
        Keyframe[] keys = new Keyframe[timeValues.Length / 2];
        for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(timeValues[2 * i], timeValues[2 * i + 1]);
        for (int i = 0; i < keys.Length; i++)
        {
            // A lone key is flat. An end key takes the slope to its one neighbour, and an inner
            // key takes the slope between its two neighbours. For example, Curve(0, 0, 1, 1) gives
            // two keys, both with slope (1 - 0) / (1 - 0) = 1.
            float slope = keys.Length < 2 ? 0f : i == 0 ? Slope(keys[0], keys[1]) : i == keys.Length - 1 ? Slope(keys[i - 1], keys[i]) : Slope(keys[i - 1], keys[i + 1]);
            keys[i].inTangent = keys[i].outTangent = slope;
        }
        return new AnimationCurve(keys);
    }

    static float Slope(Keyframe a, Keyframe b) { return (b.value - a.value) / (b.time - a.time); }

    static iTweenPath Path(string name, Transform parent, params Vector3[] nodes)
    {
        iTweenPath p = Add<iTweenPath>(Go(name, parent));
        // The path name matches the object name, for example Track_CannonCharge, as Course and
        // BuildTracks pass it.
        p.pathName = name;
        // Nodes are appended to whatever list the path already holds.
        p.nodes.AddRange(nodes);
        return p;
    }

    static readonly Font defaultFont = new Font("Default");
}

// Small replacement for the iTween library: what the game calls of it. A tween is a component on
// the moved object that follows a path (a Catmull-Rom curve through its nodes) over a time or at a
// speed, may face along the path, loop, be paused and resumed, and sends its oncomplete message to
// the moved object when it ends.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop }
    public enum EaseType { linear }

    public bool isRunning, isPaused;
    Vector3[] path;
    float time, elapsed;
    bool orientToPath;
    LoopType loopType;
    string onComplete;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    /// <summary>Moves target along args["path"] in args["time"] seconds, or at args["speed"].</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween t = target.AddComponent<iTween>();
        t.path = (Vector3[])args["path"];
        t.time = args.ContainsKey("speed") ? PathLength(t.path) / (float)args["speed"] : (float)args["time"];
        t.orientToPath = args.ContainsKey("orienttopath") && (bool)args["orienttopath"];
        t.loopType = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none;
        t.onComplete = args.ContainsKey("oncomplete") ? (string)args["oncomplete"] : null;
        t.isRunning = true;
        t.Apply(0f);
    }

    public static void Stop()
    {
        foreach (iTween t in FindObjectsOfType<iTween>()) t.End();
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>()) t.End();
    }

    public static void Pause()
    {
        foreach (iTween t in FindObjectsOfType<iTween>()) t.isPaused = true;
    }

    public static void Resume()
    {
        foreach (iTween t in FindObjectsOfType<iTween>()) t.isPaused = false;
    }

    /// <summary>Draws the path in the editor; nothing is drawn here.</summary>
    public static void DrawPath(Vector3[] path, Color color) { }

    void End()
    {
        isRunning = false;
        Destroy(this);
    }

    void Update()
    {
        if (!isRunning || isPaused) return;
        elapsed += Time.deltaTime;
        if (elapsed >= time && loopType == LoopType.loop) elapsed -= time;
        if (elapsed >= time)
        {
            Apply(1f);
            End();
            if (onComplete != null) gameObject.SendMessage(onComplete);
            return;
        }
        Apply(elapsed / time);
    }

    void Apply(float pct)
    {
        transform.position = PointOnPath(path, pct);
        if (orientToPath) transform.LookAt(PointOnPath(path, Mathf.Min(pct + 0.01f, 1f)));
    }

    /// <summary>The length of the curve through the nodes.</summary>
    public static float PathLength(Vector3[] path)
    {
        float length = 0f;
        Vector3 prev = PointOnPath(path, 0f);
        int steps = path.Length * 20;
        for (int i = 1; i <= steps; i++)
        {
            Vector3 p = PointOnPath(path, (float)i / steps);
            length += (p - prev).magnitude;
            prev = p;
        }
        return length;
    }

    /// <summary>The point at percent (0-1) of a Catmull-Rom curve through the nodes.</summary>
    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        if (path.Length == 1) return path[0];
        int sections = path.Length - 1;
        percent = Mathf.Clamp01(percent);
        int i = Mathf.Min((int)(percent * sections), sections - 1);
        float u = percent * sections - i;
        Vector3 a = i > 0 ? path[i - 1] : path[0] * 2f - path[1];
        Vector3 b = path[i], c = path[i + 1];
        Vector3 d = i + 2 < path.Length ? path[i + 2] : path[sections] * 2f - path[sections - 1];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }
}

using UnityEngine;
using UnityEngine.UI;
using System;


public enum Direction {
    Left, Right
}

/// <summary>
/// Implementers report which base type they are registered under.
/// </summary>
public interface IRegisteredComponent {
    Type GetRegisteredComponentBaseClassType();
}

/// <summary>
/// Small helpers: timed actions for coroutines, screen measures, colour and vector shortcuts.
/// </summary>
public static class EdUtils {

    public static System.Collections.IEnumerator Delay(float seconds, Action action) {
        yield return new WaitForSeconds(seconds);
        action();
    }

    public static System.Collections.IEnumerator NextFrame(Action action) {
        yield return null;
        action();
    }

    /// <summary>
    /// Calls loop every frame for seconds with the fraction of the time gone (0 to 1), or with
    /// countDown the fraction left (1 to 0), then finish.
    /// </summary>
    public static System.Collections.IEnumerator TimerLoop(float seconds, Action<float> loop, Action finish, bool countDown = false) {
        for (float t = 0f; t < seconds; t += Time.deltaTime) {
            loop(countDown ? 1f - t / seconds : t / seconds);
            yield return null;
        }
        loop(countDown ? 0f : 1f);
        finish();
    }

    /// <summary>
    /// The time of the curve's last key.
    /// </summary>
    public static float Duration(AnimationCurve curve) {
        return curve.keys[curve.length - 1].time;
    }

    /// <summary>
    /// The screen's diagonal in inches.
    /// </summary>
    public static float PhysicalScreenSize {
        get { return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi; }
    }

    /// <summary>
    /// The resolution that gives this screen the dpi, never above the current one.
    /// </summary>
    public static Vector2 DpiToResolution(float dpi) {
        float scale = Mathf.Min(1f, dpi / Screen.dpi);
        return new Vector2(Mathf.Round(Screen.width * scale), Mathf.Round(Screen.height * scale));
    }

    public static Color SetAlpha(Color c, float a) {
        c.a = a;
        return c;
    }

    public static Vector3 Vec3(float f) {
        return new Vector3(f, f, f);
    }

    /// <summary>
    /// A parabola through 0 at x 0 and 1, with its peak of 1 at x 0.5.
    /// </summary>
    public static float ParabConcave(float x) {
        return 4f * x * (1f - x);
    }

    public static void ForEach<T>(this T[] array, Action<T> action) {
        for (int i = 0; i < array.Length; i++) {
            action(array[i]);
        }
    }

    public static Vector3 InvertX(this Vector3 v) {
        return new Vector3(-v.x, v.y, v.z);
    }

    public static Vector3 SetZ(this Vector3 v, float z) {
        return new Vector3(v.x, v.y, z);
    }

    /// <summary>
    /// Whether the renderer's bounds are in the camera's view; works on switched-off objects too.
    /// </summary>
    public static bool IsVisibleToCamera(this Renderer renderer, Camera camera) {
        Bounds b = renderer.bounds;
        for (int i = 0; i < 9; i++) {
            Vector3 p = i == 8 ? b.center : new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z);
            Vector3 v = camera.WorldToViewportPoint(p);
            if (v.z > camera.nearClipPlane && v.z < camera.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) {
                return true;
            }
        }
        return false;
    }
}

// Stand-in for Unity's animation: Animator and Animation play blank placeholder clips that have a
// length and the animation events the scene gives them (sent with SendMessage when reached); an
// unknown state has ended at once. AnimationCurve and Gradient evaluate their keys as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        public bool loop;
        public readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public AnimationClip(string name, float length, bool loop = false)
        {
            this.name = name;
            this.length = length;
            this.loop = loop;
        }

        /// <summary>Adds an event that sends functionName when the clip reaches time.</summary>
        public AnimationClip On(float time, string functionName)
        {
            events.Add(new AnimationEvent { time = time, functionName = functionName });
            return this;
        }

        /// <summary>Advances from one time to another, sending the events passed on the way.</summary>
        internal float Advance(GameObject target, float from, float to, ref float firedUpTo)
        {
            if (loop && length > 0f && to > length)
            {
                Fire(target, firedUpTo, length);
                to -= length;
                firedUpTo = -1e-6f;
            }
            Fire(target, firedUpTo, to);
            firedUpTo = to;
            return to;
        }

        void Fire(GameObject target, float after, float upTo)
        {
            foreach (AnimationEvent e in events.ToArray())
                if (e.time > after && e.time <= upTo && target.activeInHierarchy) target.SendMessage(e.functionName);
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime, length;
        internal string name;
        public bool IsName(string n) { return name == n; }
    }

    public class Animator : Behaviour
    {
        /// <summary>The controller's states by name, shared with clones.</summary>
        public Dictionary<string, AnimationClip> states = new Dictionary<string, AnimationClip>();
        public string defaultState = "Idle";
        public float speed = 1f;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        string current;
        float time, firedUpTo;

        /// <summary>The state playing now, for the start's output.</summary>
        public string CurrentState { get { return current ?? defaultState; } }

        public Animator AddState(AnimationClip clip) { states[clip.name] = clip; return this; }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (current == stateName) return;
                normalizedTime = 0f;
            }
            current = stateName;
            time = normalizedTime * Length;
            firedUpTo = time - 1e-6f;
        }

        /// <summary>
        /// The hash is ignored in this stub: it replays the current (or default) state from
        /// normalizedTime, whereas Unity plays the state whose hash is stateNameHash.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { Play(CurrentState, layer, normalizedTime); current = CurrentState; }

        float Length { get { return states.TryGetValue(CurrentState, out AnimationClip c) ? c.length : 0f; } }

        public void SetFloat(string n, float v) { floats[n] = v; }
        public float GetFloat(string n) { return floats.TryGetValue(n, out float v) ? v : 0f; }
        /// <summary>
        /// Layer weights are only stored and nothing here reads them, whereas Unity blends its
        /// layers by them.
        /// </summary>
        public void SetLayerWeight(int layer, float w) { weights[layer] = w; }

        /// <summary>A trigger moves to the state of that name when the controller has one.</summary>
        public void SetTrigger(string n)
        {
            // In Unity a trigger is a parameter that the controller's transitions read; this stub
            // instead jumps straight to a state named like the trigger, restarting it, and a
            // trigger without such a state does nothing.
            if (states.ContainsKey(n)) Play(n, 0, 0f);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            float l = Length;
            return new AnimatorStateInfo { name = CurrentState, length = l, normalizedTime = l > 0f ? time / l : 1f };
        }

        internal void Advance(float dt)
        {
            if (!states.TryGetValue(CurrentState, out AnimationClip clip)) return;
            time = clip.Advance(gameObject, time, time + dt * speed, ref firedUpTo);
        }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        float time = float.MaxValue;

        public bool isPlaying { get { return clip != null && time < clip.length; } }
        /// <summary>
        /// Returns true even when clip is null, where Unity returns false if there is nothing to
        /// play; and isPlaying here ends once time passes the clip's length even for a looping
        /// clip, which Unity keeps playing.
        /// </summary>
        public bool Play() { time = 0f; return true; }

        internal void Advance(float dt) { if (isPlaying) time += dt; }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public int length { get { return keys.Length; } }

        /// <summary>Cubic Hermite between keys with their tangents; clamped outside the keys.</summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            if (t >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 0;
            while (t > keys[i + 1].time) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time, s = (t - a.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys = new GradientColorKey[0];

        public Color Evaluate(float t)
        {
            if (colorKeys.Length == 0) return Color.white;
            if (t <= colorKeys[0].time) return colorKeys[0].color;
            for (int i = 0; i < colorKeys.Length - 1; i++)
                if (t <= colorKeys[i + 1].time)
                    return Color.Lerp(colorKeys[i].color, colorKeys[i + 1].color, (t - colorKeys[i].time) / (colorKeys[i + 1].time - colorKeys[i].time));
            return colorKeys[colorKeys.Length - 1].color;
        }
    }
}

// Stand-in for Unity's player loop: object lifetime (Awake, OnEnable, Start, OnDisable, OnDestroy),
// frames (FixedUpdate with trigger checks, Update, coroutines, Invoke, animation, LateUpdate),
// Instantiate, Destroy, SendMessage and scene loading. A start program drives it with Load and Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int deferring;
        static float fixedAccumulator;
        static Action sceneBuilder;
        static bool loadPending;

        /// <summary>Builds the scene through builder, then wakes its objects, as a scene load does.</summary>
        public static void Load(Action builder)
        {
            Unload();
            sceneBuilder = builder;
            deferring++;
            try { builder(); }
            finally { deferring--; }
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parentField == null) WakeHierarchy(go);
        }

        internal static void RequestReload() { loadPending = true; }

        /// <summary>Marks a hierarchy as an asset (a prefab): not in the scene, never woken.</summary>
        public static GameObject MakeAsset(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            foreach (Transform c in go.transform) MakeAsset(c.gameObject);
            return go;
        }

        /// <summary>The scene's live objects, in creation order.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        /// <summary>The first scene object with this name, active or not.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in objects) if (go.name == name && !go.destroyed) return go;
            return null;
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Step()
        {
            Time.BeginFrame();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Runs(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in behaviours.ToArray()) if (Runs(mb) && mb.started) Call(mb, "FixedUpdate");
                Physics.Step();
            }
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (Runs(mb) && mb.started) Call(mb, "Update");
            RunTimers();
            RunCoroutines();
            foreach (Animator a in FindAll<Animator>()) a.Advance(Time.deltaTime);
            foreach (Animation a in FindAll<Animation>()) a.Advance(Time.deltaTime);
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (Runs(mb) && mb.started) Call(mb, "LateUpdate");
            foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
            pendingDestroy.Clear();
            Input.EndFrame();
            if (loadPending)
            {
                loadPending = false;
                Load(sceneBuilder);
            }
        }

        static void Unload()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parentField == null) DestroyNow(go);
            coroutines.Clear();
            timers.Clear();
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabledField && mb.gameObject.activeInHierarchy; }

        static List<T> FindAll<T>() where T : Behaviour
        {
            List<T> list = new List<T>();
            foreach (T t in Live<T>()) if (t.enabledField) list.Add(t);
            return list;
        }

        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type == typeof(GameObject)) { yield return go; continue; }
                foreach (Component c in go.components.ToArray()) if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) if (c is T t && !t.destroyed) yield return t;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (c.GetType().Assembly != engineAssembly) InitSerialized(c);
            behaviours.Add(mb);
            if (deferring == 0 && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabledField && !mb.enabledCalled && mb.gameObject.activeInHierarchy && !mb.destroyed)
            {
                mb.enabledCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.enabledCalled) return;
            mb.enabledCalled = false;
            Call(mb, "OnDisable");
        }

        /// <summary>Wakes the active part of a hierarchy, parents before children.</summary>
        static void WakeHierarchy(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb) Wake(mb);
            foreach (Transform t in go.transform) WakeHierarchy(t.gameObject);
        }

        static void SleepHierarchy(GameObject go)
        {
            if (!go.activeSelfField) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    Sleep(mb);
                    coroutines.RemoveAll(co => co.owner == mb);
                }
            foreach (Transform t in go.transform) SleepHierarchy(t.gameObject);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfField == value) return;
            bool was = go.activeInHierarchy;
            if (!value && was) { SleepHierarchy(go); go.activeSelfField = false; return; }
            go.activeSelfField = value;
            if (deferring == 0 && !was && go.activeInHierarchy) WakeHierarchy(go);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (deferring > 0 || now == wasActive) return;
            if (now) WakeHierarchy(go);
            else SleepHierarchy(go);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledField == value) return;
            b.enabledField = value;
            if (b is MonoBehaviour mb && deferring == 0 && mb.gameObject.activeInHierarchy)
            {
                if (value) Wake(mb);
                else Sleep(mb);
            }
        }

        internal static void Destroy(Object o, float t)
        {
            if (!o) return;
            if (t > 0f) timers.Add(new KeyValuePair<float, Action>(Time.time + t, () => Destroy(o, 0f)));
            else if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) SleepHierarchy(go);
                DestroyTree(go);
                if (go.transform.parentField != null) go.transform.parentField.children.Remove(go.transform);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.gameObject.activeInHierarchy) Sleep(mb);
                    coroutines.RemoveAll(co => co.owner == mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    coroutines.RemoveAll(co => co.owner == mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
            foreach (Transform t in go.transform) DestroyTree(t.gameObject);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            objects.Remove(go);
            behaviours.RemoveAll(b => b.gameObject == go);
        }

        #region Instantiate
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original is Material material) return new Material(material);
            GameObject src = original is Component oc ? oc.gameObject : (GameObject)original;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            deferring++;
            GameObject clone;
            try
            {
                clone = CloneTree(src, map);
                foreach (KeyValuePair<object, object> pair in map)
                    if (pair.Key is Component from) CopyFields(from, pair.Value, map);
                clone.name = src.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, false);
                clone.transform.position = position ?? src.transform.position;
                clone.transform.rotation = rotation ?? src.transform.rotation;
                if (parent != null && position == null) clone.transform.localPosition = src.transform.localPosition;
                if (parent != null && rotation == null) clone.transform.localRotation = src.transform.localRotation;
            }
            finally { deferring--; }
            if (deferring == 0) WakeHierarchy(clone);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfField = src.activeSelfField;
            go.prefabSource = src.prefabSource;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if (src.transform is RectTransform rs)
            {
                RectTransform rt = (RectTransform)go.transform;
                rt.anchorMin = rs.anchorMin; rt.anchorMax = rs.anchorMax; rt.sizeDelta = rs.sizeDelta;
                rt.anchoredPosition = rs.anchoredPosition; rt.pivot = rs.pivot;
            }
            for (int i = 1; i < src.components.Count; i++)
            {
                Component c = go.AddComponentInternal(src.components[i].GetType());
                if (c is Behaviour b) b.enabledField = ((Behaviour)src.components[i]).enabledField;
                ComponentAdded(c);
                map[src.components[i]] = c;
            }
            foreach (Transform child in src.transform)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentField = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static readonly Assembly engineAssembly = typeof(Engine).Assembly;

        static void CopyFields(Component from, object to, Dictionary<object, object> map)
        {
            bool engineType = from.GetType().Assembly == engineAssembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform) && t != typeof(RectTransform); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engineType ? !f.IsInitOnly && !f.IsNotSerialized : Serialized(f)) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        /// <summary>As Unity's serialiser does, a script's serialized arrays, lists, strings, curves
        /// and plain classes are never null.</summary>
        static void InitSerialized(object o)
        {
            for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || f.GetValue(o) != null) continue;
                    Type ft = f.FieldType;
                    object v = null;
                    if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft == typeof(string)) v = "";
                    else if (ft == typeof(AnimationCurve)) v = new AnimationCurve();
                    else if (ft == typeof(Gradient)) v = new Gradient();
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (ft.IsClass && ft.IsSerializable && ft.Assembly != engineAssembly && ft.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(ft))
                        v = RuntimeHelpers.GetUninitializedObject(ft);
                    if (v != null) f.SetValue(o, v);
                }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in list) copy.Add(Remap(e, map));
                return copy;
            }
            // Plain serializable classes are copied with all their instance fields, private
            // unserialized ones included, and without running constructors or field initialisers,
            // whereas Unity copies only their serialized fields and builds the rest anew.
            if (t.IsSerializable && t.Assembly != engineAssembly && t.Assembly != typeof(object).Assembly)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, Remap(f.GetValue(v), map));
                return copy;
            }
            // Any other reference, such as a Dictionary from the core library, is returned as is,
            // so original and clone share one object; Unity does not serialize that type, so its
            // clone never shares it.
            return v;
        }
        #endregion

        #region Messages
        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod) { m = mi; break; }
            methods[key] = m;
            return m;
        }

        static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) });
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static void SendMessage(GameObject go, string name, object arg)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) received |= Call(mb, name, arg);
            if (!received) Debug.LogError("SendMessage " + name + " has no receiver on " + go.name);
        }

        internal static void SendTrigger(GameObject go, Collider other)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && Runs(mb)) Call(mb, "OnTriggerEnter", other);
        }
        #endregion

        #region Coroutines and Invoke
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            co.waitUntil = -1f;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); break; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                // Only a nested IEnumerator, a Coroutine and WaitForSeconds are handled specially;
                // any other yielded value, such as WaitForEndOfFrame or WaitForFixedUpdate, just
                // resumes in the next frame's RunCoroutines, whereas Unity resumes those at the
                // end of the same frame or after the next FixedUpdate.
                if (y is Coroutine other) co.waitFor = other;
                else if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                co.resumeFrame = Time.frameCount + 1;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (Time.frameCount < co.resumeFrame) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                if (co.waitUntil >= 0f && Time.time < co.waitUntil - 1e-4f) continue;
                Advance(co);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.ToArray()) if (co.owner == owner && co.root == routine) Stop(co);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null) Stop(routine);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray()) if (co.owner == owner) Stop(co);
        }

        static void Stop(Coroutine co) { co.done = true; coroutines.Remove(co); }

        internal static void Invoke(MonoBehaviour mb, string method, float time)
        {
            timers.Add(new KeyValuePair<float, Action>(Time.time + time, () => { if (mb) Call(mb, method); }));
        }

        static void RunTimers()
        {
            foreach (KeyValuePair<float, Action> t in timers.ToArray())
                if (Time.time >= t.Key - 1e-4f) { timers.Remove(t); t.Value(); }
        }
        #endregion
    }
}

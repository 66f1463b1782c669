// Stand-in for Unity's Transform and RectTransform: a hierarchy with local and world position,
// rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos, localScl = Vector3.one;
        Quaternion localRot = Quaternion.identity;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 position
        {
            get { return parentField == null ? localPos : parentField.TransformPoint(localPos); }
            set { localPos = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRot : parentField.rotation * localRot; }
            set { localRot = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 lossyScale { get { return parentField == null ? localScl : Vector3.Scale(parentField.lossyScale, localScl); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Transform parent { get { return parentField; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentField) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentField != null) parentField.children.Remove(this);
            parentField = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.HierarchyChanged(gameObject, wasActive);
        }

        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
        }


        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 target) { LookAt(target, Vector3.up); }
        public void LookAt(Vector3 target, Vector3 worldUp)
        {
            if ((target - position).sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(target - position, worldUp);
        }

        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space space)
        {
            if (space == Space.Self) localRot = localRot * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }

        public void Translate(Vector3 t) { Translate(t, Space.Self); }
        public void Translate(Vector3 t, Space space) { position += space == Space.Self ? rotation * t : t; }

        public Transform Find(string n)
        {
            // Only direct children are matched, by exact name, unlike Unity, where a name with
            // slashes is followed as a path down the hierarchy.
            foreach (Transform c in children) if (c.name == n) return c;
            return null;
        }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        public new T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !gameObject.activeInHierarchy && !gameObject.isAsset) return default(T);
            T c = gameObject.GetComponent<T>();
            if (c != null) return c;
            foreach (Transform ch in children)
            {
                c = ch.GetComponentInChildren<T>(includeInactive);
                if (c != null) return c;
            }
            return default(T);
        }

        public new T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy && !gameObject.isAsset) return;
            list.AddRange(gameObject.GetComponents<T>());
            foreach (Transform ch in children) ch.Collect(list, includeInactive);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These are plain fields: anchors, size and pivot never move the transform here, unlike
        /// Unity, where they lay it out inside its parent.
        /// </summary>
        public Vector2 anchorMin, anchorMax, sizeDelta, anchoredPosition, pivot = new Vector2(0.5f, 0.5f);
    }
}

// Small replacement for the PigeonCoopToolkit trail renderers: a trail keeps the points its object
// leaves behind for its lifetime; Translate shifts them. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public abstract class TrailRenderer_Base : MonoBehaviour
    {
        public float Lifetime = 1f;
        readonly List<KeyValuePair<float, Vector3>> points = new List<KeyValuePair<float, Vector3>>();

        public IEnumerable<Vector3> Points { get { foreach (KeyValuePair<float, Vector3> p in points) yield return p.Value; } }

        protected virtual void LateUpdate()
        {
            points.Add(new KeyValuePair<float, Vector3>(Time.time, transform.position));
            points.RemoveAll(p => Time.time - p.Key > Lifetime);
        }

        public void Translate(Vector3 t)
        {
            for (int i = 0; i < points.Count; i++) points[i] = new KeyValuePair<float, Vector3>(points[i].Key, points[i].Value + t);
        }
    }

    public class Trail : TrailRenderer_Base { }
}

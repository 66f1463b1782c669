using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instantiates prefabs through a pool: Destroy switches an instance off and keeps it, and the next
/// Instantiate of the same prefab switches it on again where asked, with its fields as they were.
/// </summary>
public static class Pooling {

    static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
    static Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

    public static Transform Instantiate(GameObject prefab) {
        return Instantiate(prefab, null, prefab.transform.position, prefab.transform.rotation);
    }

    public static Transform Instantiate(GameObject prefab, Vector3 position) {
        return Instantiate(prefab, null, position, prefab.transform.rotation);
    }

    public static Transform Instantiate(GameObject prefab, Vector3 position, Quaternion rotation) {
        return Instantiate(prefab, null, position, rotation);
    }

    public static Transform Instantiate(GameObject prefab, Transform parent) {
        Transform t = Instantiate(prefab, parent, parent.position, parent.rotation);
        t.localPosition = prefab.transform.localPosition;
        t.localRotation = prefab.transform.localRotation;
        return t;
    }

    public static Transform Instantiate(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation) {
        List<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool)) {
            pools[prefab] = pool = new List<GameObject>();
        }
        // Instances destroyed with a parent are gone from the pool.
        pool.RemoveAll(o => !o);
        GameObject go;
        if (pool.Count > 0) {
            go = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
            go.transform.SetParent(parent, false);
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.transform.localScale = prefab.transform.localScale;
            go.SetActive(true);
        }
        else {
            go = (GameObject)Object.Instantiate(prefab, position, rotation);
            prefabOf[go] = prefab;
            if (parent) {
                go.transform.SetParent(parent, true);
            }
        }
        return go.transform;
    }

    /// <summary>
    /// An object that did not come from the pool is switched off all the same.
    /// </summary>
    public static void Destroy(GameObject obj) {
        if (!obj || !obj.activeSelf) {
            return;
        }
        obj.SetActive(false);
        GameObject prefab;
        if (prefabOf.TryGetValue(obj, out prefab)) {
            pools[prefab].Add(obj);
        }
    }
}

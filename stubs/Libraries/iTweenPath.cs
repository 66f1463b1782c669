// Small replacement for iTween's path component: named node lists that iTween follows.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public Color pathColor = Color.cyan;
    public List<Vector3> nodes = new List<Vector3>();

    static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

    void OnEnable()
    {
        paths[pathName.ToLower()] = this;
    }

    /// <summary>The named path's nodes, or null when no live path has that name.</summary>
    public static Vector3[] GetPath(string requestedName)
    {
        iTweenPath p;
        return paths.TryGetValue(requestedName.ToLower(), out p) && p ? p.nodes.ToArray() : null;
    }
}

/*
 * Holds the environment part objects and exposes a lazily found scene instance, which is searched
 * for again whenever the cached one is destroyed.
 */
using UnityEngine;

public class EnvironmentManager : MonoBehaviour 
{
    public GameObject[] environmentParts;

    private static EnvironmentManager _inst;
    public static EnvironmentManager Inst
    {
        get {return _inst ? _inst : _inst = FindObjectOfType<EnvironmentManager>();}
    }
}

/*
 * Collects the direct children tagged EnemyLocator when the component wakes, in edit mode as well
 * as play mode. enemyLocators separately holds a local pose and a prefab for each slot.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class EnemyFormation : MonoBehaviour {

    public List<Transform> EnemyLocations { get; private set; }
    [System.Serializable]
    public class EnemyLocator {
        public Vector3 localPosition;
        public Vector3 localRotation;
        public GameObject enemyPrefab;
    }

    public EnemyLocator[] enemyLocators;

    void Awake() {
        EnemyLocations = new List<Transform>();
        foreach (Transform t in transform) {
            if (t.tag == "EnemyLocator") {
                EnemyLocations.Add(t);
            }
        }
    }
}

/*
 * Turns off the listed objects on low-end devices, at once if the device is already flagged or
 * later through the LowEndDetected event; subscribed records whether OnDisable has a handler to
 * remove.
 */
using UnityEngine;

public class EnviroLod : MonoBehaviour
{
    public GameObject[] objectsToDisable;
    private bool subscribed;

    private void OnEnable()
    {
        if (LowEndDevice.IsLowEnd)
        {
            DisableObjects();
        }
        else
        {
            LowEndDevice.LowEndDetected += DisableObjects;
        }
        subscribed = !LowEndDevice.IsLowEnd;
    }

    private void OnDisable()
    {
        if (subscribed)
        {
            LowEndDevice.LowEndDetected -= DisableObjects;
        }
        subscribed = false;
    }

    private void DisableObjects()
    {
        objectsToDisable.ForEach(o => o.SetActive(false));
    }
}

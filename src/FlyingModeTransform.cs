/*
 * Ends flying mode on the ship through FinishFlyingMode(false) when called.
 */
using UnityEngine;

public class FlyingModeTransform : MonoBehaviour
{
    public void FinishFlyingMode()
    {
        Ship.Inst.FinishFlyingMode(false);
    }
}

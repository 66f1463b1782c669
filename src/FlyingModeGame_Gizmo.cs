/*
 * Draws the debug rope in the Scene view: cubes at its two ends, spheres at inner points linked to
 * their path samples, and a line from the pan to its spline node.
 */
using UnityEngine;
public partial class FlyingModeGame : MonoBehaviour
{
    private void OnDrawGizmos()
    {
        if (showDebug && debugRp != null && debugRp.Length > 3)
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawCube(debugRp[0], EdUtils.Vec3(0.2f));
            for (int i = 1; i < debugRp.Length - 1; ++i)
            {
                Gizmos.DrawSphere(debugRp[i], 0.3f);
                Gizmos.DrawLine(debugRp[i], debugSp[i - 1]);
            }
            Gizmos.DrawCube(debugRp[debugRp.Length - 1], EdUtils.Vec3(0.2f));
            Gizmos.DrawLine(panT.position, splinePanT.position);
        }
    }

}

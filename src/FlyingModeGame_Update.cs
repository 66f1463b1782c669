/*
 * Steers the flying mode each frame. Touch input feeds a damped velocity that is softened near the
 * edges of the movement box; that velocity moves and clamps the steered transform, which is then
 * tilted by its average recent movement. In Neverland it also draws the rope between ship and pan
 * and moves the pan along the path behind the ship.
 */
using UnityEngine;

public partial class FlyingModeGame : MonoBehaviour
{
    private void Update()
    {
        if (GameManager.State == GameManager.GameState.Dead || !ControlEnabled) return;

        // Seeds lastPos on the first controlled frame so the first queued delta is zero.
        if (!firstControlFrame)
        {
            lastPos = controlledT.localPosition;
            firstControlFrame = true;
        }

        if (GameScripter.CurrentLevel == Level.Neverland)
        {
            splinePanT.LookAt(splinePanT.position + (splinePanT.position - panSplineLastPos));
            panSplineLastPos = splinePanT.position;
        }

        // smoothing is between 0-1, 1 for strong responsiveness, 0 for slow
        if (Input.touchCount > 0 && CannonControl.Inst.GetAimTouchNum()) 
        {
            // The aim touch's movement, scaled and clamped to flyMaxDelta, is added to velocity,
            // and smoothing sets how much of it is blended in: 0.5 adds half.
            velocity = Vector3.Lerp(velocity, velocity + Vector3.ClampMagnitude((Vector3)Input.touches[CannonControl.Inst.AimTouchNum].deltaPosition * CannonControl.Inst.GetTouchDt() * (touchSensitivity), flyMaxDelta), smoothing);
        }

        float cushionHorizRatio = 0;
        float cushionVertRatio = 0;

        if ((controlledT.localPosition.x > horizontalMovementRange - cushioningRange && velocity.x > 0) || (controlledT.localPosition.x < -horizontalMovementRange + cushioningRange && velocity.x < 0))
        {
            // Depth into the cushion zone scales the damping: a range of 10, cushioningRange 2,
            // multiplier 5 and x at 9 give (9 - 8) / 2 * 5 = 2.5.
            cushionHorizRatio = (Mathf.Abs(controlledT.localPosition.x) - (horizontalMovementRange - cushioningRange))/cushioningRange * cushioningDampingMultiplier;
        }

        if ((controlledT.localPosition.y - verticalOffset > verticalMovementRange - cushioningRange && velocity.y > 0) || 
            (controlledT.localPosition.y - verticalOffset < -verticalMovementRange + cushioningRange && velocity.y < 0))
        {
            cushionVertRatio = (Mathf.Abs(controlledT.localPosition.y - verticalOffset) - (verticalMovementRange - cushioningRange)) / cushioningRange * cushioningDampingMultiplier;
        }

        // Damping is at least velocityDamping and grows in the cushion zone. With velocityDamping
        // 0.1 and a ratio of 2.5, velocity loses a quarter per frame, and Lerp stops it fully once
        // the product reaches 1.
        velocity = Vector3.Lerp(velocity, Vector3.zero, velocityDamping * Mathf.Max(cushionHorizRatio, cushionVertRatio, 1f));

        controlledT.localPosition += velocity * Time.deltaTime * (GameScripter.CurrentLevel == Level.Neverland ? neverlandPanSlowFactor : 1f); //clamped in range
        ClampPosition();

        // Only the last tiltSmoothingFrames deltas are kept, and they are then averaged.
        deltaPosns.Enqueue(controlledT.localPosition - lastPos);
        while (deltaPosns.Count > tiltSmoothingFrames) deltaPosns.Dequeue();

        deltaPos = Vector3.zero;
        foreach (Vector3 vec in deltaPosns) { deltaPos += vec / deltaPosns.Count; }

        Vector3 fw = controlledT.forward;


        if (deltaPosns.Count == tiltSmoothingFrames)
        {
            // Tilt starts once the queue is full: pitch follows the average vertical movement and
            // yaw the horizontal, each times tiltDistance, turning at most maxTilDegreesPerFrame
            // degrees per frame.
            controlledT.localRotation = Quaternion.RotateTowards(controlledT.localRotation, Quaternion.Euler(deltaPos.y * -tiltDistance, deltaPos.x * tiltDistance, 0f), maxTilDegreesPerFrame);
        }

        if (GameScripter.CurrentLevel == Level.Neverland && panAnim.gameObject.activeSelf)
        {
            panAnim.SetFloat("HorizontalSpeed", deltaPos.x);
            panAnim.SetFloat("VerticalSpeed", deltaPos.y);
        }

        // Outside Neverland the camera slides sideways by camFollowFactor times the steered x.
        camT.localPosition = GameScripter.CurrentLevel == Level.Neverland ? camOffsetNeverland : 
            camOffset + Vector3.right * controlledT.localPosition.x * camFollowFactor; 

        lastPos = controlledT.localPosition;

        if (GameScripter.CurrentLevel == Level.Neverland) NeverlandUpdate();

        ((UnityEngine.UI.Graphic)CannonControl.Inst.currentReticle.tintTargets[0]).color = Color.white;
    }

    private void NeverlandUpdate()
    {
        // Waits until InitNeverland's callback has placed the pan on the path.
        if(!panFlightStarted) return;
        //use the set iTween to calculate positions on the curve, add to a second roping curve to simulate rope swinging

        //spline to rope - slide splinepan towards pan, have rope length shrink/extend to account for this
#region Rope
        ropeLine.SetVertexCount(ropePosns.Length + 2);
        if (showDebug)
        {
            debugRp = new Vector3[ropePosns.Length + 2];
            debugSp = new Vector3[ropePosns.Length];
        }

        ropeLine.SetPosition(0, splineShipT.position);
        if (showDebug) debugRp[0] = splineShipT.position;

        //shorten or elongate rope to account for boat <--> pan discrepancies
        float ropeLengthRatio = Mathf.Min(1f, ((shipT.position - panT.position).magnitude - minRopeLength)/(maxRopeLength - minRopeLength));
        
        //rope bending when the boat and pan aren't facing the same direction, dependent on the angle between the two
        float bendingTransverseFactor = -(Quaternion.Inverse(Quaternion.LookRotation(splinePanT.forward)) * splineShipT.forward).x;
        // The transverse factor is the sideways part of the ship's heading as seen from the pan's
        // node, and is 0 when both face the same way; the bend pushes sideways from their averaged
        // heading.
        Vector3 bendAngle = Quaternion.LookRotation(Vector3.Lerp(splineShipT.forward, splinePanT.forward, 0.5f)) * Vector3.right * bendingTransverseFactor * ropeBendFactor;

        Vector3 panPoint = Vector3.zero;
        Vector3 shipPoint = Vector3.zero;
        Vector3 result = Vector3.zero;

        for (int i = 0; i < ropePosns.Length; ++i)
        {
            // Each sample lies on the path behind the ship's tween position by ropePosns[i] times
            // the pan's lag, so 0 samples the ship's position and 1 samples the pan node's.
            splinePos = iTween.PointOnPath(neverlandPath, Ship.FlightTweenPosition - panFlightInterval * ropePosns[i]);
            panPoint = Vector3.Lerp(splinePos, splinePos + splinePanT.rotation * panT.localPosition, ropeCurve.Evaluate(ropePosns[i])) + bendAngle * EdUtils.ParabConcave(ropePosns[i]);
            shipPoint = shipT.position + (panT.position - shipT.position) * ropePosns[i];
            // With minRopeLength 2, maxRopeLength 6 and a 4-unit gap, ropeLengthRatio is 0.5, so
            // each vertex sits halfway between the path-following curve and the straight
            // ship-to-pan line; gaps under the minimum act as 0.
            result = Vector3.Lerp(panPoint, shipPoint, ropeLengthRatio);
            ropeLine.SetPosition(i + 1, result);

            if (showDebug)
            {
                debugSp[i] = splinePos;
                debugRp[i + 1] = result;
                debugMinRope = Mathf.Min((shipT.position - panT.position).magnitude, debugMinRope);
                debugMaxRope = Mathf.Max((shipT.position - panT.position).magnitude, debugMaxRope);
            }
        }
        ropeLine.SetPosition(ropePosns.Length + 1, splinePanT.position + splinePanT.rotation * panT.localPosition);
        if (showDebug) debugRp[ropePosns.Length + 1] = splinePanT.position + splinePanT.rotation*panT.localPosition;
#endregion

        splinePanT.position = iTween.PointOnPath(neverlandPath, Ship.FlightTweenPosition - panFlightInterval);

        // Each frame the pan eases back toward its node by neverlandVertFollowFactor, drifts
        // sideways with the bend, and turns by panRotation toward panPoint, the last rope sample.
        panT.localPosition = Vector3.Lerp(panT.localPosition, Vector3.zero, neverlandVertFollowFactor);
        panT.localPosition += Vector3.right * bendingTransverseFactor * neverlandHorizFollowFactor;
        panT.rotation = Quaternion.Lerp(panT.rotation, Quaternion.LookRotation(panPoint - panT.position), panRotation);
    }
}

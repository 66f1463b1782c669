/*
 * Handles round objects, movement limits, obstacle hits and teardown for the flying-mode minigame.
 * Round objects are switched on for the current level and round, and that pair is remembered so
 * Finish can switch the same round off.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public partial class FlyingModeGame : MonoBehaviour
{
    private void EnableRoundObjects(bool on = true)
    {
        // Enabling reads the current level and round. Disabling reads the pair saved by the last
        // enable, since the current values may have moved on.
        switch (on ? GameScripter.CurrentLevel : lastFlyingMode)
        {
            case Level.FlyingMode1:
                Track1Rounds[on ? GameScripter.CurrentRound : lastRound].SetActive(on);
                if (on)
                {
                    RecursiveObjectEnable(Track1Rounds[GameScripter.CurrentRound].transform);
                    // Only one power-up per track stays active: with three power-ups, Range(0,3)
                    // picks index 0, 1 or 2 and the others are hidden.
                    int rdm = Random.Range(0, Track1PowerUps.Length);
                    for (int i = 0; i < Track1PowerUps.Length; ++i)
                    {
                        Track1PowerUps[i].SetActive(rdm == i);
                    }
                }
                break;
            case Level.FlyingMode2:
                Track2Rounds[on ? GameScripter.CurrentRound : lastRound].SetActive(on);
                if (on)
                {
                    RecursiveObjectEnable(Track2Rounds[GameScripter.CurrentRound].transform);
                    int rdm = Random.Range(0, Track2PowerUps.Length);
                    for (int i = 0; i < Track2PowerUps.Length; ++i)
                    {
                        Track2PowerUps[i].SetActive(rdm == i);
                    }
                }
                break;
            case Level.FlyingMode3:
                Track3Rounds[on ? GameScripter.CurrentRound : lastRound].SetActive(on);
                if (on)
                {
                    RecursiveObjectEnable(Track3Rounds[GameScripter.CurrentRound].transform);
                    int rdm = Random.Range(0, Track3PowerUps.Length);
                    for (int i = 0; i < Track3PowerUps.Length; ++i)
                    {
                        Track3PowerUps[i].SetActive(rdm == i);
                    }
                }
                break;
            case Level.Neverland:
                NeverlandRounds[on ? GameScripter.CurrentRound : lastRound].SetActive(on);
                if (on)
                {
                    RecursiveObjectEnable(NeverlandRounds[GameScripter.CurrentRound].transform);
                }
                break;

        }
        if (on)
        {
            lastFlyingMode = GameScripter.CurrentLevel;
            lastRound = GameScripter.CurrentRound;
        }
        // Forces a full garbage collection every time rounds are switched.
        System.GC.Collect();
    }

    public void ClampPosition()
    {
        // Vertical limits are centred on verticalOffset: a range of 3 with an offset of 1 allows y
        // from -2 to 4.
        controlledT.localPosition = new Vector3(
            Mathf.Clamp(controlledT.localPosition.x, -horizontalMovementRange, horizontalMovementRange),
            Mathf.Clamp(controlledT.localPosition.y, -verticalMovementRange + verticalOffset, verticalMovementRange + verticalOffset),
            controlledT.localPosition.z);
    }

    public void ObstacleCollision(Transform obstacle)
    {
        Pooling.Instantiate(obstacleExplosionPFX, obstacle.position);
        CameraShake.Inst.ShakeCam(obstacleShakeDuration, obstacleShakeMagnitude);
        // In Neverland a hit ends flying mode instead of dealing damage.
        if (GameScripter.CurrentLevel == Level.Neverland)
        {
            Ship.Inst.FinishFlyingMode(false);
        }
        else
        {
            Ship.Inst.TakeDamage(obstacleDamage, obstacle.position);
        }
        // Knockback pushes away from the obstacle in the spline's local frame, with z dropped so
        // only sideways and vertical motion change, and is scaled to obstacleImpactForce.
        velocity += (Quaternion.Inverse(splineShipT.rotation) * (Ship.Inst.T.position - obstacle.position)).SetZ(0).normalized * obstacleImpactForce;
    }

    private void RecursiveObjectEnable(Transform t)
    {
        //enables objects within rounds with the FlightMode tag 
        if (t.tag == "FlightModeObject" || t.tag == "FlightModeObstacle")
        {
            t.gameObject.SetActive(true);
        }
        else
        {
            foreach (Transform c in t)
            {
                RecursiveObjectEnable(c);
            }
        }
    }

    public void Finish() //run when game scripter deactivates the level
    {
        panArt.SetActive(false);
        // Restores the fog and ambient colours saved at setup and unparents the ship, then hides
        // the last round shown.
        RenderSettings.fogColor = initialFogColour;
        RenderSettings.ambientLight = initialAmbientColour;
        lights.SetActive(true);
        shipT.parent = null;
        offsetT.localPosition = origOffset;
        EnableRoundObjects(false);
        if (showDebug) Debug.Log("Rope - min: " + debugMinRope + ", max: " + debugMaxRope);
    }
}

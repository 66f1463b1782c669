/*
 * Holds the fields and setup for the flying-mode minigame, where the player steers the ship, or in
 * Neverland a pan trailing the ship on a rope, inside a box around a spline-driven parent. Init
 * runs first for every level and chooses which transform is steered. InitNeverland runs later for
 * Neverland: it switches visuals, enables control and then starts the pan trailing along the path.
 * Update reads the state both methods set up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class FlyingModeGame : MonoBehaviour
{
    private static FlyingModeGame _inst;
    /// <summary>
    /// The instance is found lazily, and searched for again if the cached one has been destroyed.
    /// </summary>
    public static FlyingModeGame Inst {get {return _inst ? _inst : _inst = FindObjectOfType<FlyingModeGame>();}}

    public float smoothing = 0.5f;
    /// <summary>
    /// Only this class reads it; Update does nothing while it is false.
    /// </summary>
    public static bool ControlEnabled {private get; set;}
    public bool showDebug;

    public Transform splineShipT;
    public Transform shipT;
    public Transform splinePanT;
    public Transform panT;
    public Transform offsetT;
    public Transform camT;
    public Animator panAnim;
    public GameObject[] Track1Rounds;
    public GameObject[] Track1PowerUps;
    public GameObject[] Track2Rounds;
    public GameObject[] Track2PowerUps;
    public GameObject[] Track3Rounds;
    public GameObject[] Track3PowerUps;
    public GameObject[] NeverlandRounds;
    public GameObject obstacleExplosionPFX;
    public Vector3 shipOffset;
    public float obstacleShakeMagnitude;
    public float obstacleShakeDuration;
    public float obstacleDamage;
    public float obstacleImpactForce;
    public Vector3 camOffset;
    public Vector3 camOffsetNeverland;
    public float flyingModeFogStart;
    public float flyingModeFogEnd;
    public float finishDistance;
    public float horizontalMovementRange;
    public float verticalMovementRange;
    public float verticalOffset;
    public float mouseSensitivity;
    public float flyMaxDelta;
    public float tiltDistance;
    public float tiltSmoothing;
    public float touchSensitivity;
    public float velocityDamping;
    public float cushioningRange;
    public float cushioningDampingMultiplier;
    public int tiltSmoothingFrames;
    public float maxTilDegreesPerFrame;
    public float zRotFactor;
    public float camFollowFactor;
    public GameObject lights;
    public float neverlandPanFollowTime;
    public Color neverlandFogColour;
    public Color neverlandAmbientColour;
    public int ropeSections;
    public LineRenderer ropeLine;
    public AnimationCurve ropeCurve;

    private Vector3 lastPos;
    private Vector3 panSplineLastPos;
    private Vector3 velocity;
    private Vector3 origOffset;
    private Queue<Vector3> deltaPosns;
    private bool firstControlFrame;
    private Level lastFlyingMode;
    private int lastRound;
    private Transform controlledT;
    private Color initialFogColour;
    private Color initialAmbientColour;
    private Vector3 deltaPos;
    private Vector3[] debugRp;
    private Vector3[] debugSp;
    private Transform node;
    private Vector3 splinePos;
    private Vector3[] neverlandPath;
    private float neverlandPathTime;
    private float panFlightInterval;
    private bool panFlightStarted;
    private float debugMinRope;
    private float debugMaxRope;

    public float[] ropePosns;
    public float minRopeLength;
    public float maxRopeLength;
    public float ropeBendFactor;
    public float neverlandHorizFollowFactor;
    public float neverlandVertFollowFactor;
    [Range(0f, 1f)]
    public float panRotation;
    public float neverlandPanSlowFactor;
    public GameObject panArt;

    public void Init()
    {
        // Neverland steers the pan and hangs the camera on the pan's spline node; other levels
        // steer the ship from the ship's spline node.
        camT.parent = GameScripter.CurrentLevel == Level.Neverland ? splinePanT : splineShipT;
        controlledT = GameScripter.CurrentLevel == Level.Neverland ? panT : shipT;

        // Colours are saved before any flying-mode overrides so Finish can restore them.
        initialFogColour = RenderSettings.fogColor;
        initialAmbientColour = RenderSettings.ambientLight;
        RenderSettings.fogStartDistance = flyingModeFogStart;
        RenderSettings.fogEndDistance = flyingModeFogEnd;
        lastPos = shipT.position;
        velocity = Vector3.zero;
        shipT.parent = splineShipT;
        // Both transforms start at the local origin with no rotation, so steering begins on the
        // spline's centre line.
        panT.localPosition = shipT.localPosition = Vector3.zero;
        panT.localRotation = shipT.localRotation = Quaternion.identity;
        camT.localPosition = GameScripter.CurrentLevel == Level.Neverland ? camOffsetNeverland : camOffset;

        EnableRoundObjects();
        deltaPosns = new Queue<Vector3>();
        // Read before the non-Neverland branch overwrites it, so Finish can put the original
        // offset back.
        origOffset = offsetT.localPosition;
        if (GameScripter.CurrentLevel != Level.Neverland)
        {
            // Non-Neverland levels begin with steering off; nothing in this method turns it back
            // on.
            ControlEnabled = false;
            CameraManager.EnableShipControlOnTransformSwtch = true;
            offsetT.localPosition = shipOffset;
        }
        else if (neverlandPath == null)
        {
            // The Neverland path and its tween duration are fetched only on the first Neverland
            // run, then reused.
            neverlandPath = iTweenPath.GetPath("Track_Neverland");
            neverlandPathTime = Ship.GetFlightTweenDuration("Track_Neverland", Ship.Inst.boatFlyingModeSpeed);
        }
        // Clearing firstControlFrame makes Update reseed lastPos, so the first tilt delta starts
        // at zero.
        firstControlFrame = false;
        panFlightStarted = false;
        ClampPosition();
        camT.localRotation = Quaternion.identity;
    }

    public void InitNeverland() //called by the cameratransformswitcher
    {
        panArt.SetActive(true);
        lights.SetActive(false);
        initialFogColour = RenderSettings.fogColor;
        initialAmbientColour = RenderSettings.ambientLight;
        RenderSettings.fogColor = neverlandFogColour;
        RenderSettings.ambientLight = neverlandAmbientColour;
        ControlEnabled = true;
        // The callback handed to EdUtils.Delay snaps the pan node to the path start and stores the
        // ship's tween position at that moment as the pan's lag. NeverlandUpdate samples the pan
        // at FlightTweenPosition minus this lag, so with a lag of 0.1 the pan sits at 0.4 when the
        // ship is at 0.5.
        StartCoroutine(EdUtils.Delay(neverlandPanFollowTime, () =>
        {
            splinePanT.position = neverlandPath[0];
            panSplineLastPos = splinePanT.position;
            panFlightInterval = Ship.FlightTweenPosition;
            panFlightStarted = true;
        }));
        if (showDebug)
        {
            // Seeds the extremes so the first measured rope length replaces both.
            debugMinRope = float.PositiveInfinity;
            debugMaxRope = 0f;
        }
    }


}

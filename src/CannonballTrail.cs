/*
 * Moves a projectile visual from an origin transform to either a moving target transform (InitHit)
 * or a fixed point (InitMiss) over timeTilImpact seconds. It scales up from zero at launch and
 * turns from its launch rotation toward the flight line. Each frame it keeps its glow facing the
 * main camera, and it returns itself to the pool when time runs out.
 */
using UnityEngine;

public class CannonballTrail : MonoBehaviour {
    [SerializeField] public float angleLerpAmount,scaleUpTime;
    [SerializeField] public Transform glow;
    Transform targetTransform;
    Vector3 targetPosition;
    Transform origin;
    float counter,timeTilImpact;
    public bool Hit { get; set; }
    bool hit = false;
    Transform cameraT;
    Transform t;
    Renderer r;
    Quaternion initialRotation;
    Vector3 origScale;

    public void InitHit(Transform target, Transform origin, float timeTilImpact) {
        targetTransform = target;
        hit = true;

        t = transform;
        Init(origin, timeTilImpact);
    }

    public void InitMiss(Vector3 target, Transform origin, float timeTilImpact) {
        Hit = false;
        targetPosition = target;
        hit = false;

        Init(origin, timeTilImpact);
    }

    /// <summary>
    /// Both entry points end here. This sets the countdown, records the launch rotation and the
    /// prefab scale, and grows the scale from zero to full over scaleUpTime.
    /// </summary>
    void Init(Transform origin, float timeTilImpact) {
        Hit = false;
        this.origin = origin;
        this.timeTilImpact = counter = timeTilImpact;
        t = transform;
        t.rotation = initialRotation = origin.rotation;
        origScale = t.localScale;
        t.localScale = Vector3.zero;

        StartCoroutine(EdUtils.TimerLoop(scaleUpTime, s => {
            t.localScale = Vector3.Lerp(Vector3.zero, origScale, s);
        }, () => {
            t.localScale = origScale;
        }));

        cameraT = Camera.main.transform;
    }

    /// <summary>
    /// These set the same scales as the timer callbacks in Init and can be used as separate
    /// callbacks.
    /// </summary>
    public void ScaleLoop(float s) {
        t.localScale = Vector3.Lerp(Vector3.zero, origScale, s);
    }

    public void ScaleFinish(float s) {
        t.localScale = origScale;
    }

    /// <summary>
    /// normCounter runs from 1 at launch to 0 at impact, and position blends from the origin toward
    /// the target. With timeTilImpact 2, after 0.5 s normCounter is 0.75, so the trail is a quarter
    /// of the way. The hit flag chooses between the live target transform and the stored point.
    /// </summary>
    void Update() {
        counter -= Time.deltaTime;
        if (counter <= 0f) {
            Pooling.Destroy(gameObject);
        }

        float normCounter = counter / timeTilImpact;
        t.position = Vector3.Lerp(hit ? targetTransform.position : targetPosition, origin.position, normCounter);
        // Rotation blends from the direction of the line toward the launch rotation by normCounter
        // times angleLerpAmount, so it lines up with the flight path as impact nears.
        t.rotation = Quaternion.Lerp(Quaternion.LookRotation((hit ? targetTransform.position : targetPosition) - origin.position), initialRotation, normCounter * angleLerpAmount);

        glow.transform.rotation = Quaternion.LookRotation(cameraT.position - glow.transform.position);
    }
}

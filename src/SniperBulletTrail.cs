using UnityEngine;

/// <summary>
/// The sniper round's trail: a line from the barrel along the shot that goes back to the pool after
/// its lifetime.
/// </summary>
public class SniperBulletTrail : MonoBehaviour {

    public LineRenderer line;
    public float lifetime;

    float counter;

    public void Init(Vector3 from, Vector3 to) {
        line.SetVertexCount(2);
        line.SetPosition(0, from);
        line.SetPosition(1, to);
        counter = lifetime;
    }

    void Update() {
        counter -= Time.deltaTime;
        if (counter <= 0f) {
            Pooling.Destroy(gameObject);
        }
    }
}

using UnityEngine;

/// <summary>
/// An enemy's shot, flying from the gun toward the ship. A Destroyable shot damages the ship when
/// it arrives and can be shot down; a DamageDelay shot is only seen, as EnemyWeapon applies its
/// damage. A wave reset clears every shot.
/// </summary>
public class WeaponProjectile : MonoBehaviour {

    public GameObject destroyEffect;

    float speed, damage, distanceLeft;
    EnemyWeapon.ProjectileType type;
    Vector3 origin;
    Transform t;

    public void Fire(float speed, float damage, EnemyWeapon.ProjectileType type, Transform origin, float randomAim) {
        t = transform;
        this.speed = speed;
        this.damage = damage;
        this.type = type;
        this.origin = origin.position;
        // The gun aims at the hull randomAim ahead of the ship, so the shot arrives there.
        distanceLeft = (Ship.Inst.hull.position + Ship.Inst.hull.rotation * Vector3.forward * randomAim - origin.position).magnitude;
        EnemyManager.Inst.RemoveProjectiles -= Remove;
        EnemyManager.Inst.RemoveProjectiles += Remove;
    }

    void Update() {
        float step = speed * Time.deltaTime;
        t.position += t.forward * step;
        distanceLeft -= step;
        if (distanceLeft <= 0f) {
            if (type == EnemyWeapon.ProjectileType.Destroyable) {
                Ship.Inst.TakeDamage(damage, origin);
            }
            Remove();
        }
    }

    /// <summary>
    /// Shot down by the player.
    /// </summary>
    public void Damage() {
        if (destroyEffect) {
            Pooling.Instantiate(destroyEffect, t.position, t.rotation);
        }
        Remove();
    }

    void Remove() {
        EnemyManager.Inst.RemoveProjectiles -= Remove;
        Pooling.Destroy(gameObject);
    }
}

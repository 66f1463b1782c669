/*
 * Acts as a damageable collider part. On a hit it passes scaled damage to its owning Enemy,
 * damages a WeaponProjectile, or triggers a PowerUp, and it also tracks its own health, which it
 * lowers after a delay. When that health reaches zero or below, or a power-up part is hit, it
 * plays the death effect, swaps intact objects for destroyed ones and ignores later hits. Hits
 * arrive through Hit or through cannonballs entering the trigger while the CannonMachine cannon is
 * active.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Collider))]
public class HitBox : MonoBehaviour {

  public Enemy enemy;								//Inimigo dono do HitBox
  public WeaponProjectile weaponProjectile;			//Projétil dono do HitBox
  public PowerUp powerUp;							//PowerUp dono do HitBox
  public GameObject deathEffect;					//Efeito de destruição
  public float damageMultiplier;					//Multiplicador de dano
  public float initHealth;
  public float[] initHealthPerRound;				//Vida Inicial por Round
  public float initHealthPerFinalLoop;				//Aumento de vida no Loop final
  public GameObject[] intactObjects;				//Objetos ativos enquanto intacto
  public GameObject[] destroyedObjects;				//Objetos ativos quando destruído

  float health;
  bool dead;

  Transform t;

  CannonMachine cm;
  CannonballTrail cbt;
  Transform newDeathEffect;

  public RectTransform Marker { get; set; }

  void Awake () {
	this.t = this.transform;

	// Health is set only when a per-round table exists; beyond it, the last entry grows per step.
	// For a table of {10,20} at Difficulty 4, health is 20 + 3*initHealthPerFinalLoop.
	if (this.initHealthPerRound.Length > 0)
		if (GameManager.Difficulty >= this.initHealthPerRound.Length)
			this.health = this.initHealthPerRound[this.initHealthPerRound.Length-1] + (GameManager.Difficulty - (this.initHealthPerRound.Length-1)) * this.initHealthPerFinalLoop;
		else
			this.health = this.initHealthPerRound[GameManager.Difficulty];

	this.dead = false;

	for(int i=0; i<this.destroyedObjects.Length; i++)
		this.destroyedObjects[i].SetActive(false);

	for(int i=0; i<this.intactObjects.Length; i++)
		this.intactObjects[i].SetActive(true);
  }

  public void Hit (float timeTilHit, float damage, float damageForce) {
	if (this.dead) return;

	// Doubling comes before the multiplier, so the enemy receives damage*2*damageMultiplier.
	if (CannonControl.DoubleDamage) damage*=2;

	if (this.enemy)
		this.enemy.Damage (timeTilHit, damage * this.damageMultiplier, this.transform, damageForce);

	if (this.weaponProjectile)
		this.weaponProjectile.Damage();

	if (this.powerUp) {
		this.powerUp.Trigger();
		DestructionEffects();
	}

	// A health of exactly zero, as when there is no table, skips the delayed damage, so such a
	// part is never marked dead.
	if (this.health != 0) StartCoroutine(TakeDamage(timeTilHit, damage));
  }

  private IEnumerator TakeDamage(float delay, float damage) {
	yield return new WaitForSeconds(delay);
	// The wait equals timeTilHit, so health drops when the shot lands.
	this.health-= damage * this.damageMultiplier;

	// A power-up part is destroyed on its first delayed damage, whatever its health.
	if (this.health <= 0f || this.powerUp) {
		// A part with a Marker needs a non-null enemy here; markers are removed only for Blimp
		// owners.
		if (this.Marker && this.enemy.enemyType == Enemy.EnemyType.Blimp)
			((EnemyBlimp)this.enemy).DestroyMarker(this);

		DestructionEffects();

		for(int i=0; i<this.destroyedObjects.Length; i++)
			this.destroyedObjects[i].SetActive(true);

		for(int i=0; i<this.intactObjects.Length; i++)
			this.intactObjects[i].SetActive(false);

		this.dead = true;
	} else {
		// A surviving hit spawns an impact at CannonControl's current hit point, not at this part.
		Pooling.Instantiate(EnemyManager.Inst.mgBulletImpact, CannonControl.Inst.Hit.point, Quaternion.identity);
	}
  }

  void OnTriggerEnter (Collider c) {
	if (c.tag == "Cannonball" && CannonControl.Inst.CurrentCannon.type == Level.CannonMachine) {
		this.cbt = c.GetComponent<CannonballTrail>();
		// The flag makes each cannonball count once in ShotsHit, even if it passes through several
		// hitboxes.
		if (!this.cbt.Hit) {
			this.cbt.Hit = true;
			GameManager.ShotsHit++;
		}

		this.cm = (CannonMachine)CannonControl.Inst.CurrentCannon;

		// The tiny delay still routes the damage through the coroutine, so health drops on a later
		// frame.
		this.Hit(0.0001f, this.cm.Damage, this.cm.impactForce);

		Pooling.Instantiate(EnemyManager.Inst.mgBulletImpact, c.transform.position, Quaternion.identity);

		Pooling.Destroy(c.gameObject);
	}
  }

  public void DestructionEffects() {
	if (this.deathEffect != null) {
		this.newDeathEffect = Pooling.Instantiate(this.deathEffect);

		this.newDeathEffect.position = this.transform.position;
		this.newDeathEffect.rotation = this.transform.rotation;
		this.newDeathEffect.GetComponent<ParticleSystem>().Play();
	}
  }
}

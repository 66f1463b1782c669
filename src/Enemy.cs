using UnityEngine;
using System;

public abstract class Enemy : MonoBehaviour {
	
  
  public enum EnemyType {
	Normal, Fast, Bomber, Bomb, Blimp
  }

  [Serializable]										
  public class FiringInterval {
	public float min, max;
	
	public FiringInterval (float min, float max) {
		this.min = min;
		this.max = max;
	}
	
	/// <summary>
	/// Adds min to min and max to max, used to step the firing interval per final-loop round.
	/// </summary>
	public static FiringInterval operator + (FiringInterval fi1, FiringInterval fi2) {
		return new FiringInterval(fi1.min + fi2.min, fi1.max + fi2.max);
	}
	public static FiringInterval operator * (FiringInterval fi, float f) {
		return new FiringInterval (fi.min*f, fi.max*f);
	}
  }

  public EnemyType enemyType;
  public Transform t;

	public float[] healthPerRound;						//Vida Inicial por Round
	public float healthPerFinalLoop;					//Aumento de vida por Round no Loop final

	public float[] weaponDamagePerRound;				//Dano por tiro por Round
	public float weaponDamagePerFinalLoop;				//Aumento do dano por tiro por Round no Loop final

	public FiringInterval[] firingIntervalPerRound;		//Intervalo de tempo entre tiros por Round
	public FiringInterval firingIntervalPerFinalLoop;	//Redução do intervalo de tiros por Round no Loop final
  public float diveRemovalDepth;


  public RectTransform HealthBar { get; set; }		//HealthBar do Inimigo
  public float TimeTilHit { get; set; }				//Tempo até o o tiro acertar o objeto
  public float Health { get; set; }					//Vida
  public float PendingDamage { get; set; }			//Dano pendente
  public float PendingDamageForce { get; set; }		//Força pendente
  public Transform HitHitBox { get; set; }          // HitBox atingido
  public float MaxHealth { get; set; }				//Vida Máxima
  public Vector3 DiveVec { get; set; }				//Direção de Mergulho

  public float StartingHealth {						//Vida Inicial
	get {
		// In the final loop, health grows linearly past the last entry; e.g. {50,80} with 10 per
		// step at difficulty 3 gives 80 + 10*(3-1) = 100.
		return GameScripter.FinalLoop ? 
			this.healthPerRound[this.healthPerRound.Length-1] + this.healthPerFinalLoop * (GameManager.Difficulty - (healthPerRound.Length-1)) :
			this.healthPerRound[GameManager.Difficulty];
	}
  }
  public float StartingWeaponDamage {				//Dano inicial de Tiro
	get {
		return GameScripter.FinalLoop ?
			this.weaponDamagePerRound[this.weaponDamagePerRound.Length-1] + this.weaponDamagePerFinalLoop * (GameManager.Difficulty - (this.weaponDamagePerRound.Length-1)) :
			this.weaponDamagePerRound[GameManager.Difficulty];
	}
  }
  public FiringInterval StartingFiringInterval {	//Intervalo de Tiro Inicial
	get {
		// Adds firingIntervalPerFinalLoop once per difficulty step past the last entry; a negative
		// value is what shortens the interval.
		return GameScripter.FinalLoop ? this.firingIntervalPerRound[this.firingIntervalPerRound.Length-1] + (this.firingIntervalPerFinalLoop * (GameManager.Difficulty - (this.firingIntervalPerRound.Length-1))) :
			this.firingIntervalPerRound[GameManager.Difficulty];
	}
  }

  protected EnemyManager em;

	public abstract void CalledUpdate();		//Update
	
	//Dano no Inimigo
	abstract public void Damage(float timeTilHit, float damage, Transform hitBox, float damageForce);
	

	 
}

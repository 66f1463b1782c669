using UnityEngine;

public class PowerUp : MonoBehaviour {

  public PowerUpType type;			//Tipo de Power Up
  public float gravity;				//Velocidade de queda do Power Up

  public string initSound;			//Som de inicialização
  public string endSound;			//Som de finalização

  private Transform t;

	// Init
  public void Init () {
	this.t = this.transform;
	Vector3 cameraPos = Camera.main.transform.position;		//Pega a posicução da câmera
	
	this.t.localRotation = Quaternion.identity;
	// Faces the camera horizontally, at a height taken from the ship plus powerUpSpawnHeight.
	this.t.LookAt (new Vector3(cameraPos.x, Ship.Inst.T.position.y+GameManager.Inst.powerUpSpawnHeight, cameraPos.z), Vector3.up);
	//gira o objeto em direção a câmera.
		
	EnemyManager.Inst.ClearPowerups += this.Destroy;		//Evento para destruir o powerup quando mudar a direção da camera
  }

  void Update () {
	this.t.localPosition += Vector3.down * this.gravity * Time.deltaTime;

	// Falls until it drops below world height 0, then goes back to the pool.
	if (this.t.position.y < 0)
		Pooling.Destroy(gameObject);
  }

  public void Trigger () {				//Quando o PowerUp é ativado
	// An empty string skips the start sound.
	if (this.initSound != string.Empty)
		AudioController.Play(this.initSound);
	
	switch (this.type) {		//Verifica o tipo.
   	  case PowerUpType.Health:
		Ship.Inst.Repair (true);
		
		break;
	  
	  case PowerUpType.Damage:
		CannonControl.Inst.StartDoubleDamage(this.endSound);
		
		break;
	  
	  case PowerUpType.Coins:
		GameManager.Inst.StartDoubleCoins(this.endSound);
	   
	   	break;
	}
	
	Pooling.Destroy(gameObject);
  }

  void OnDestroy () {
	EnemyManager.Inst.ClearPowerups -= Destroy;
  }
  
  void Destroy() {
	  Pooling.Destroy(gameObject);
  }
  
  void OnTriggerEnter(Collider c){
	if (c.tag == "FlightModeHull") {
		// Flying into a power-up plays the same break effect as shooting it.
		GetComponent<HitBox>().DestructionEffects();
		Trigger ();
	}
  }
}

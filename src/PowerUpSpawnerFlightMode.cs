using UnityEngine;

public class PowerUpSpawnerFlightMode : MonoBehaviour {
  public Level level;						//Level que o power up irá aparecer
  public iTweenPath flightModePath;			//Path do level
  [Range(0f,1f)]
  public float spawnPathPointPct;			//Porcentagem do inicio do Path onde o power up irá aparecer
  public float spawnHeight;					//Altura em que o power up aparece
  public Vector3 spawnRotation;				//Angulação do Power Up ao ser gerado;

  void OnTriggerEnter (Collider c) {
	if (GameManager.State == GameManager.GameState.FlyingMode && c.tag == "ShipHull" && GameScripter.CurrentLevel == level)
		Pooling.Instantiate(
					Ship.Inst.healthBar.NormalisedValue == 1f || Random.Range(0f,1f) > 0.5f ?
						GameManager.Inst.powerUpsFM[1] :		//Damage Up
						GameManager.Inst.powerUpsFM[0],			//Health Up
					iTween.PointOnPath(flightModePath.nodes.ToArray(), spawnPathPointPct) + Vector3.up*spawnHeight, //Posição
					Quaternion.Euler (spawnRotation)	//Angulo
			).GetComponent<PowerUp>().Init();			//Inicializa o PowerUp
	
  }

}

using UnityEngine;
using System.Collections.Generic;

public class SceneStreaming : MonoBehaviour {
	
	public bool showDebug;			//Mostrar debug
	public Transform camT;			//Transform da Camera
	public Camera cam;				//Componente Cam
	public GameObject[] scenePrefabs;	//Prefabs de Cenário
	public Rect initialSpawnArea, spawnArea;		//área Inicial e Final
		
	public int minSceneryObjects, maxSceneryObjects;	//Número mínimo e máximo de Cenários
	public float maxProximity;							//Distancia máxima Proximo
	public float sceneryObjectHeight;					//Altura dos cenários
	public float streamInDisance, streamOutDisance;		//Distancia para stremar objetos dentro ou fora
	
	List<SceneryObject> sceneryObjects;					//Objetos de cenário

	Vector3 spawnCenterPos;								//Centro da área de spawn
	Vector3 spawnPos;									//Posição de spawn
	Vector3 f, r;										//Frente e direita da câmera
	Transform sceneryObject;							//Último cenário gerado

	// Use this for initialization
	void Start () {
		this.sceneryObjects = new List<SceneryObject>(FindObjectsOfType<SceneryObject>());
	}

	// Update is called once per frame
	void Update () {
		for (int i=this.sceneryObjects.Count-1; i>=0; i--) {			//Verifica objetos ativos no campo de visão
			// Scenery is switched off whenever its renderer is out of view; this runs every frame
			// for every object.
			this.sceneryObjects[i].gameObject.SetActive(this.sceneryObjects[i].r.IsVisibleToCamera(cam));
			
			// Draws lines from the camera to the eight corners of each renderer's bounds.
			if (this.showDebug) {
				Renderer r = this.sceneryObjects[i].r;
				
				Debug.DrawLine (this.camT.position, r.bounds.min);
				Debug.DrawLine (this.camT.position, new Vector3(r.bounds.min.x, r.bounds.min.y, r.bounds.max.z));
				Debug.DrawLine (this.camT.position, new Vector3(r.bounds.min.x, r.bounds.max.y, r.bounds.min.z));
				Debug.DrawLine (this.camT.position, new Vector3(r.bounds.max.x, r.bounds.min.y, r.bounds.min.z));
				
				Debug.DrawLine (this.camT.position, new Vector3(r.bounds.min.x, r.bounds.max.y, r.bounds.max.z));
				Debug.DrawLine (this.camT.position, new Vector3(r.bounds.max.x, r.bounds.min.y, r.bounds.max.z));
				Debug.DrawLine (this.camT.position, new Vector3(r.bounds.max.x, r.bounds.max.y, r.bounds.min.z));
				
				Debug.DrawLine (this.camT.position, r.bounds.max);
			}
		}
	}
	
	//Spawn de objetos
	void SpawnObjects () {
		// Only tries to top up to maxSceneryObjects; if the count already meets or passes it,
		// nothing spawns.
		int desiredOnScreen = this.maxSceneryObjects - this.sceneryObjects.Count;	//Número desejado de objetos em cena
		for (int i=0; i<desiredOnScreen; i++) {									//Para cada objeto
			// Spawn odds fall linearly from 1 at minSceneryObjects to 0 at max; e.g. min 4, max
			// 12, count 8 gives 0.5. The count goes up within the loop, so each spawn lowers the
			// odds of the next. min equal to max divides by zero.
			if (Random.Range(0f,1f) <= 1f - (float)(this.sceneryObjects.Count-this.minSceneryObjects) / (this.maxSceneryObjects-this.minSceneryObjects)) {
				int j=0;
				// Up to 50 retries; if none are far enough away, the last position tried is used
				// anyway.
				while (!this.CheckSpawnPos(
					this.spawnPos = this.GetSpawnPos (this.spawnArea)) &&				//Verifica se a posição de spawn é viável espaçada de outros objetos
					j < 50)	j++;
				
				Vector3 normalizedRotation = Quaternion.LookRotation(this.camT.forward).eulerAngles;
				
				// Snaps yaw to the nearest 90 degrees so scenery lines up with the grid; e.g. 130
				// becomes 90.
				Quaternion rotation = Quaternion.Euler (
					normalizedRotation.x,
					Mathf.Round(normalizedRotation.y / 90f) * 90f,
					normalizedRotation.z);		//Normaliza a rotação da câmera em multiplos de 90
				
				sceneryObject = Pooling.Instantiate (
					this.scenePrefabs[Random.Range (0,this.scenePrefabs.Length)],
					this.spawnPos, rotation);	//Spawna o novo cenário na posição encontrada
				
				// Prefabs must have a SceneryObject somewhere in their children, or null is added
				// to the list.
				this.sceneryObjects.Add (sceneryObject.GetComponentInChildren<SceneryObject>());
			}
		}
	}
	
	Vector3 GetSpawnPos (Rect region) {
		f = camT.forward;
		// Camera right in the horizontal plane: forward turned 90 degrees about world up.
		r = Quaternion.AngleAxis (90f, Vector3.up) * f;
		
		spawnCenterPos = camT.position + r * region.x + f * region.y;
		spawnCenterPos.y = this.sceneryObjectHeight;
		
		// The offset is sized from region and turned with the camera, kept on the scenery's height.
		Vector3 offset = r * Random.Range(-region.width/2, region.width/2) + f * Random.Range (-region.height/2, region.height/2);
		offset.y = 0;
		return spawnCenterPos + offset;
	}
	public bool CheckSpawnPos (Vector3 pos) {	//Verifica se a posição de spawn é viável espaçada de outros objetos
		for (int i=0; i<this.sceneryObjects.Count; i++) {
			// Any object closer than maxProximity rules the position out.
			if ((this.sceneryObjects[i].t.position - pos).magnitude < this.maxProximity)
				return false;
		}
		
		return true;
	}
	
	void OnDrawGizmos () {
		
		f = camT.forward;
		r = Quaternion.AngleAxis (90f, Vector3.up) * f;		//Direita da câmera no plano horizontal
		
		spawnCenterPos = camT.position +
			r * initialSpawnArea.x +							 //X é o X do area em left-right
			f * initialSpawnArea.y;								 //Y é o Y do area em forward-backward
		
		Vector3 p1, p2, p3, p4;					//Vetores usados para desenhar linhas com gizmos
		p1 = spawnCenterPos - r * (initialSpawnArea.width/2) +  f * (initialSpawnArea.height/2);
		p2 = spawnCenterPos + r * (initialSpawnArea.width/2) +  f * (initialSpawnArea.height/2);
		p3 = spawnCenterPos + r * (initialSpawnArea.width/2) -  f * (initialSpawnArea.height/2);
		p4 = spawnCenterPos - r * (initialSpawnArea.width/2) -  f * (initialSpawnArea.height/2);
		p1.y = p2.y = p3.y = p4.y = this.sceneryObjectHeight;	
		
		//desenha os gizmos dependendo da altura dos cenarios.
		  
        Gizmos.DrawLine(p1, p2);
        Gizmos.DrawLine(p2, p3);
        Gizmos.DrawLine(p3, p4);
        Gizmos.DrawLine(p4, p1);
		  
		spawnCenterPos = camT.position +
			r * spawnArea.x + 
			f * spawnArea.y;
			
		p1 = spawnCenterPos - r * (spawnArea.width/2) +  f * (spawnArea.height/2);
		p2 = spawnCenterPos + r * (spawnArea.width/2) +  f * (spawnArea.height/2);
		p3 = spawnCenterPos + r * (spawnArea.width/2) -  f * (spawnArea.height/2);
		p4 = spawnCenterPos - r * (spawnArea.width/2) -  f * (spawnArea.height/2);
		p1.y = p2.y = p3.y = p4.y = this.sceneryObjectHeight;
		
		  
        Gizmos.DrawLine(p1, p2);
        Gizmos.DrawLine(p2, p3);
        Gizmos.DrawLine(p3, p4);
        Gizmos.DrawLine(p4, p1);
	}
}

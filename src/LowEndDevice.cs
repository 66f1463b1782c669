/*
 * Lowers the resolution and removes optional objects on devices judged low-end by screen density.
 * It is skipped in the editor, and the static AndroidResLowered makes it run only once.
 */
using UnityEngine;
using System;

public class LowEndDevice : MonoBehaviour {

	public static bool IsLowEnd = false;


	public static bool AndroidResLowered = false;

  public my_iPhoneGeneration[] lowEndDevices;	//iOs Low Devices
  public GameObject[] objectsToDisable;			//Objetos para desativar
  
  public float androidTargetDpi;				//Dpi alvo do Android
  public float lowEndFpsThreshold;				//fps mínimo do Low End

  static public event Action LowEndDetected;
  static public float ScreenSize { get; private set; }
  static LowEndDevice _inst;
  static public LowEndDevice Inst {
	get {
		return _inst ? _inst : _inst = FindObjectOfType<LowEndDevice>();
	}
  }

  public void CheckLowEnd () {
	if(Application.isEditor){
		IsLowEnd = false;
		return;
	}

	if (AndroidResLowered) {
		return;
	}

	// The resolution change waits a frame. The target is 128 when dpi is below 300 and 256
	// otherwise.
	StartCoroutine (EdUtils.NextFrame (() => {
		ScreenSize = EdUtils.PhysicalScreenSize;
		Vector2 resolution = EdUtils.DpiToResolution (Screen.dpi < 300? 128 : 256);

		Screen.SetResolution ((int)resolution.x, (int)resolution.y, true, 60);
	}));

	// Below 333 dpi, objects are turned off, listeners are told, shader LOD drops to 0 and
	// IsLowEnd is set.
	if (Screen.dpi < 333) {
		DisableObjects();
	}

		AndroidResLowered = true;
  }

  public void DisableObjects () {
	for(int i=0; i<this.objectsToDisable.Length; i++)
		this.objectsToDisable[i].SetActive(false);
	
	
	if (LowEndDetected != null) LowEndDetected();
	Shader.globalMaximumLOD = 0;
	
	IsLowEnd = true;
  }
}

using UnityEngine;

public class ScorePopup : MonoBehaviour {

  public EnemyMarker marker;		//popup para remover
  
  public void AnimationEnd () {		//Quando a animação termina, apaga o score
	// The popup clears its marker when its animation calls this at the end.
	this.marker.Remove();
  }
}

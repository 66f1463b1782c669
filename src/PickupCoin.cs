/*
 * A pooled coin that adds score, doubled while DoubleCoins is on, when the FlightModeHull touches
 * it outside Neverland or the Peter tag touches it in Neverland, then plays an effect, an
 * animation and a sound. OnEnable hides its renderers and restarts the idle animation, so a reused
 * coin starts fresh.
 */
using UnityEngine;

public class PickupCoin : MonoBehaviour {

	public int scorePerPickup;							//Pontos por coin
	public GameObject pickupPfx;						//Efeito visual ao ser selecionado
	public Animator anim;								//Animator para as animações de destaque
    public float audioResetTime;
    public bool FadingIn {get; set;}					//Highlight
	
	public Renderer[] renderers;
	public Transform t;
		
	//Highlight
	void OnEnable () {
		SetRenderersEnabled(false);
		FadingIn = false;
		
		anim.Play ("Coin_Idle", 0, 0f);
	}
	
	void OnTriggerEnter(Collider c){
		// && binds tighter than ||, so each tag is paired with its own level check.
		if (c.tag == "FlightModeHull" && GameScripter.CurrentLevel != Level.Neverland ||
            c.tag == "Peter" && GameScripter.CurrentLevel == Level.Neverland) {
			GameManager.Inst.AddScore(scorePerPickup*(GameManager.DoubleCoins ? 2 : 1));

			Pooling.Instantiate (this.pickupPfx, transform.position, transform.rotation);
			anim.Play("Coin_Pickup");
            // Gaps are measured from Ship.LastCoinTime, which all coins share; after a long gap,
            // _lastChosen is reset to -1 before playing.
            if (Time.time - Ship.LastCoinTime > audioResetTime)
                AudioController.GetAudioItem("Coin_Pickup")._lastChosen = -1;
            Ship.LastCoinTime = Time.time;
            AudioController.Play ("Coin_Pickup");
		}
	}
	
	public void SetRenderersEnabled(bool enabled = true) {
		EdUtils.ForEach (renderers, (r)=>r.enabled = enabled);
	}
	
	public void Remove() {
		gameObject.SetActive (false);
	}
}

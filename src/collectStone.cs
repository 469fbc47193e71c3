/*
 * When a collider tagged Player enters this trigger, plays a sound, adds one to the saved
 * ammoNoz_m count and destroys this pickup.
 */
using UnityEngine;

public class collectStone : MonoBehaviour {
	                 
	void OnTriggerEnter(Collider coll){
		if ( coll . tag == "Player"){
			globalData.dane.glowneZrodloDzwieku.PlayOneShot(globalData.dane.wszystkieDzwieki[0]);
			PlayerPrefs.SetInt("ammoNoz_m", PlayerPrefs.GetInt("ammoNoz_m", 0) + 1);
			if ( globalData.dane.nazwaAktualnejBroni == "noz" ){
				globalData.dane.ammoCount.text = PlayerPrefs.GetInt("ammoNoz_m").ToString();
			}
			Destroy (gameObject);
		}
	}
}

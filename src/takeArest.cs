/*
 * When a Player-tagged collider enters, plays the rest animation and sets the shared HP to 500,
 * updating its text.
 */
using UnityEngine;

public class takeArest : MonoBehaviour {

	public Animator restAnim;

	void OnTriggerEnter(Collider coll){

		if (coll.tag == "Player") {
			restAnim.enabled = true;
			restAnim.Play ("restAnim");

			globalData.dane.hpWartosc = 500;
			globalData.dane.hp.text = globalData.dane.hpWartosc.ToString () + " 生命";
		}
	}



}

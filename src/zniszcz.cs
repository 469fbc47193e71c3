/*
 * Destroys its object czasDoZniszczenia seconds after Start; with multi set, the owner removes it
 * over the network and other clients remove it only locally.
 */
using UnityEngine;


public class zniszcz : MonoBehaviour {

	public float czasDoZniszczenia;
	public bool multi;
	public PhotonView pv;

	// Use this for initialization
	void Start () {

		if (multi) {
			pv = transform.GetComponent<PhotonView> ();
		}

		Invoke ("zniszczObiekt", czasDoZniszczenia);
		
	}

	void zniszczObiekt(){
	
		if (multi) {

			if (pv.owner == PhotonNetwork.player) {
				PhotonNetwork.Destroy (gameObject);
			} else {
				Destroy (gameObject);
			}
		} else {
			Destroy (gameObject);
		}
	}
}

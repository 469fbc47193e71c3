using UnityEngine;

/// <summary>
/// On every thrown object and rocket. The thrower sets the fields right after creating it:
/// przeciwnikCtrl sets rzucanyPrzezWroga and collPrzeciwnika (and przezMaszyne for rockets),
/// strzelajZbroniMulti sets multi.
/// </summary>
public class obiektRzucany : MonoBehaviour {

	public bool rzucanyPrzezWroga;
	public Collider collPrzeciwnika;
	public bool przezMaszyne;
	public bool multi;

	void OnTriggerEnter(Collider coll){
		// The thrower's own collider and trigger volumes (an enemy's engagement sphere, pickups) are
		// passed through.
		if (coll == collPrzeciwnika || coll.isTrigger) {
			return;
		}
		if (rzucanyPrzezWroga) {
			if (coll.tag == "Player") {
				// The same 3 to 9 HP that przeciwnikCtrl's own hits take.
				int obr = UnityEngine.Random.Range (3, 10);
				globalData.dane.hpGracza (-obr);
			}
		} else if (multi) {
			if (coll.tag == "Player") {
				PhotonView pvGracza = coll.GetComponent<PhotonView> ();
				// multi is set only on the thrower's client, so its own character is the one it
				// owns.
				if (pvGracza.isMine) {
					return;
				}
				pvGracza.RPC ("dostalZGranata", pvGracza.owner, PhotonNetwork.player.ID);
			} else if (coll.tag == "przeciwnik") {
				// Walks up to the object with enemyCtrl, as strzelajZbroniMulti does.
				Transform doZebyDojsc = coll.transform;
				while (doZebyDojsc.GetComponent<enemyCtrl> () == null) {
					doZebyDojsc = doZebyDojsc.parent;
				}
				doZebyDojsc.GetComponent<enemyCtrl> ().pv.RPC ("atakowany", PhotonTargets.AllBuffered);
			}
		} else {
			// In single player the only Player is the thrower.
			if (coll.tag == "Player") {
				return;
			}
			if (coll.tag == "przeciwnik") {
				coll.GetComponent<przeciwnikCtrl> ().dostalZBroniRzucanej ();
			}
		}

		if (multi) {
			PhotonNetwork.Destroy (gameObject);
		} else {
			Destroy (gameObject);
		}
	}
}

using UnityEngine;
using System.Collections;
using UnityEngine.AI;

/// <summary>
/// The multiplayer enemy, modelled on enemyCtrlSingle. Only the client that owns its view chases
/// the nearest player and hits him; hits on it arrive as the RPC atakowany from
/// strzelajZbroniMulti and obiektRzucany.
/// </summary>
public class enemyCtrl : Photon.PunBehaviour {

	public PhotonView pv;
	int hp = 100;
	int zasieg = 5;
	NavMeshAgent nma;
	Animator anim;

	void Start () {
		pv = GetComponent<PhotonView> ();
		nma = GetComponent<NavMeshAgent> ();
		// The agent halts 4 units short, inside the reach of 5.
		nma.stoppingDistance = 4f;
		// The model with its Animator is child 0.
		anim = transform.GetChild (0).GetComponent<Animator> ();
		StartCoroutine ("idzZaGraczem");
	}

	/// <summary>
	/// Runs for the enemy's whole life; ownership moves to whoever shoots it, so isMine is checked
	/// on every pass.
	/// </summary>
	IEnumerator idzZaGraczem(){
		while (true) {
			if (pv.isMine) {
				Transform gracz = najblizszyGracz ();
				if (gracz != null) {
					nma.SetDestination (gracz.position);
					anim.SetBool ("biegnie", true);
					if (Vector3.Distance (transform.position, gracz.position) <= zasieg) {
						transform.LookAt (gracz);
						anim.SetBool ("attack", true);
						yield return new WaitForSeconds (0.5f);
						// As in enemyCtrlSingle the hit lands only if the player is still in reach
						// after the 0.5 s swing; it is sent to the client that owns that player.
						if (Vector3.Distance (transform.position, gracz.position) <= zasieg) {
							PhotonView pvGracza = gracz.GetComponent<PhotonView> ();
							pvGracza.RPC ("graczDostalOdBota", pvGracza.owner);
						}
						anim.SetBool ("attack", false);
						yield return new WaitForSeconds (1f);
					}
				}
			}
			yield return null;
		}
	}

	Transform najblizszyGracz(){
		Transform najblizszy = null;
		foreach (GameObject go in GameObject.FindGameObjectsWithTag ("Player")) {
			if (najblizszy == null || Vector3.Distance (transform.position, go.transform.position) < Vector3.Distance (transform.position, najblizszy.position)) {
				najblizszy = go.transform;
			}
		}
		return najblizszy;
	}

	/// <summary>
	/// Sent to every client, buffered. Each hit takes 5, what strzelajZbroni deals for guns to
	/// the single-player dinosaurs.
	/// </summary>
	[PunRPC]
	void atakowany(){
		// A dead enemy takes no more hits while it lies there.
		if (hp <= 0) {
			return;
		}
		hp -= 5;
		if (hp <= 0) {
			StopAllCoroutines ();
			nma.SetDestination (transform.position);
			anim.Play ("die");
			// The body stays 2 s; only the owner may remove it over the network.
			if (pv.isMine) {
				Invoke ("usun", 2f);
			}
		}
	}

	void usun(){
		PhotonNetwork.Destroy (gameObject);
	}
}

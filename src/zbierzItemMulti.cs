using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pickup that stacks itself into the collecting player's inventory slots, then destroys itself
/// over the network.
/// </summary>
public class zbierzItemMulti : Photon.MonoBehaviour {

	Transform tabelaItemow2;
	Transform tabelaItemow;
	Transform tabelaItemowDolna;
	mainCharacterCtrlMulti m;
	// Set while a pickup is taken, so entering again before the 0.16 s destroy adds nothing.
	bool zebrany;



	// Use this for initialization
	void Start () {
		// Unclaimed pickups remove themselves after 10 seconds; a pickup collected earlier
		// schedules its own destroy at 0.16 s.
		Invoke ("zniszcz",10f);
		
	}
	
	// Update is called once per frame
	void Update () {
		transform.RotateAround(transform.position,Vector3.up,90*Time.deltaTime);
	}

	void OnTriggerEnter(Collider coll){
		// Read before the tag check, so m is only meaningful when the collider is tagged "Player".
		m = coll.GetComponent<mainCharacterCtrlMulti> ();

		// Only this client's own character collects; the other clients' characters collect on their clients.
		if (coll.tag == "Player" && m.photonView.isMine && !zebrany) {

			if(photonView.ownerId == PhotonNetwork.player.ID){

				dodajItem();
			}

			else{

				// Ownership is taken before adding the item because PhotonNetwork.Destroy in
				// zniszcz needs this client to own the view.
				photonView.TransferOwnership(PhotonNetwork.player.ID);

				dodajItem();
			}



		}
	}

	 

	/// <summary>
	/// Stacking order: an occupied matching slot in the main or second table, then the lower table,
	/// then the first empty slot. Counts live in PlayerPrefs under "&lt;tag&gt;_count".
	/// </summary>
	void dodajItem(){

		zebrany = true;
		tabelaItemow = m.tabelaItemow;
		tabelaItemow2 = m.tabelaItemow2;
		tabelaItemowDolna = m.tabelaItemowDolna;

		transform.GetComponent<AudioSource> ().Play ();
		// Tags containing "klocek" go to tabelaItemow2; every other tag goes to tabelaItemow.
		if (transform.tag.Contains ("klocek")) {
			for (int i = 0; i < tabelaItemow2.childCount; i++) {
				Transform temp = tabelaItemow2.GetChild (i).GetChild (0);
				if (temp.childCount > 0 && temp.GetChild (0).tag == transform.tag) {
					// Count 2 becomes 3 here; the slot's second child Text shows the new value
					// before it is saved.
					int ilosc = PlayerPrefs.GetInt (transform.tag + "_count") + 1;
					temp.GetChild (0).GetChild (1).GetComponent<Text> ().text = ilosc.ToString ();
					PlayerPrefs.SetInt (transform.tag + "_count", ilosc);
					Invoke ("zniszcz", .16f);
					return;
				}
			}
		}

		else
		{

			
			for (int i = 0; i < tabelaItemow.childCount; i++) {
				Transform temp = tabelaItemow.GetChild (i).GetChild (0);

				if (temp.childCount>0 && temp.GetChild (0).tag == transform.tag) {
					
						int ilosc = PlayerPrefs.GetInt (transform.tag + "_count") + 1;
						temp.GetChild (0).GetChild (1).GetComponent<Text> ().text = ilosc.ToString ();
						PlayerPrefs.SetInt (transform.tag + "_count", ilosc);
						Invoke ("zniszcz", .16f);
						return;
					
				}
			
			}

		}

		for (int t = 0; t< tabelaItemowDolna.childCount; t++) {

			Transform temp = tabelaItemowDolna.GetChild (t).GetChild (0);
			// In lower-table slots the item icon is the second child (index 1), unlike index 0 in
			// the upper tables.
			if (temp.childCount > 1 && temp.GetChild (1).tag == transform.tag) {
				int ilosc = PlayerPrefs.GetInt (transform.tag + "_count") + 1;
				temp.GetChild (1).GetChild (1).GetComponent<Text> ().text = ilosc.ToString ();
				PlayerPrefs.SetInt (transform.tag + "_count", ilosc);
				Invoke ("zniszcz", .16f);
				return;

			}
		}

		// Icon prefab is loaded by tag name, so each pickup tag needs a matching prefab under
		// Resources/szescianyDoTabeli.
		GameObject ikona = Instantiate (Resources.Load ("szescianyDoTabeli/" + transform.tag), Vector3.zero, Quaternion.identity) as GameObject;
		if (transform.tag.Contains ("klocek")) {
			for (int j = 0; j<tabelaItemow2.childCount; j++) {
				// If no slot is empty, the icon is dropped below and no 0.16 s destroy is
				// scheduled; the 10 s timer from Start still removes the pickup.
				if (tabelaItemow2.GetChild (j).GetChild (0).childCount == 0) {
					
					ikona.transform.parent = tabelaItemow2.GetChild (j).GetChild(0);
					ikona.transform.localPosition = Vector3.zero;
					ikona.transform.localScale = new Vector3 (2f, 2f);
					Invoke ("zniszcz", .16f);
					break;
				}
			}
		}

		else
		{
			for (int j = 0; j<tabelaItemow.childCount; j++) {
				if (tabelaItemow.GetChild (j).GetChild (0).childCount == 0) {
					
					ikona.transform.parent = tabelaItemow.GetChild (j).GetChild(0);
					ikona.transform.localPosition = Vector3.zero;
					ikona.transform.localScale = new Vector3 (2f, 2f);
					Invoke ("zniszcz", .16f);
					break;
				}
			}
		}
		// With every slot taken the count stays as it was and the pickup can be taken later.
		if (ikona.transform.parent == null) {
			Destroy (ikona);
			zebrany = false;
			return;
		}
		// A new stack starts at 1, overwriting any count left from an earlier session.
		PlayerPrefs.SetInt (transform.tag + "_count", 1);
	}

	void zniszcz(){

		PhotonNetwork.Destroy (gameObject);
	}
}

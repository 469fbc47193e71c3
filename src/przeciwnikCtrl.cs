/*
 * Drives one enemy unit: Start equips a weapon child found by name under mojeBronie, a
 * Player-tagged trigger contact sets wkroczDoAkcji, and Update then picks per-frame movement and
 * aiming from mojeZachownie using the NavMeshAgent. Firing is split in two: strzelamWGracza sets
 * animator flags and schedules strzelajWGracza with InvokeRepeating at a weapon-dependent
 * interval, while strzelajWGracza performs each shot as a raycast, a thrown object or a rocket.
 * Incoming hits arrive through dostalZBroni and dostalZBroniRzucanej, which read the player's
 * current weapon name from globalData.dane into wartoscDoOdjeciaHp before zdrowie subtracts it. At
 * zero health zdrowie records experience and kills in PlayerPrefs, and zniszcz repeats until the
 * unit is removed and the shared unit counters are decremented.
 */
using UnityEngine;
using UnityEngine.AI;

public class przeciwnikCtrl : MonoBehaviour {
	[System.Serializable]
	public enum rodzajPrzeciwnika {Czlowiekiem, CzolgiemLubHelikopterem, WyrzutniaRakiet, Bombowcem}
	[System.Serializable]
	public enum bronPrzecwinika { Pistolet, Shotgun, M16, Luk, MieczSzeroki, Kusza, MieczWaski, Tasak, Kosa, NozDuzy, BronSredniowiecznaA, BronSredniowiecznaB }
	[System.Serializable]
	public enum rodzajRzucanejBroni { Granat, Koktajl, C4, Topor}
	/// <summary>
	/// Pasywny and Tchorz have no branch in Update, so an engaged unit with either does nothing per
	/// frame; Tchorz only reacts inside dostalZBroni, by running to a random point.
	/// </summary>
	[System.Serializable]
	public enum zachowniePrzeciwnika { StojeIStrzelam, BiegneDoGracza, BiegneDoGraczaIStrzelam, BiegneDoGraczaIStrzelamBezPrzerwy, StojeIRzucamPrzedmiotami, Neutralny, Pasywny, Tchorz }



	[Header("----------SETUP------------")]
	public rodzajPrzeciwnika kimJestem;
	[Tooltip("Ważne tylko w przypadku człowieka.")]public bronPrzecwinika mojaBron;

	/// <summary>
	/// Read only when mojeZachownie is StojeIRzucamPrzedmiotami; its enum order doubles as the
	/// index into mojeRzucaneBronie, 0 to 3.
	/// </summary>
	public rodzajRzucanejBroni mojaBronRzucana;
	public zachowniePrzeciwnika mojeZachownie;
	public bool mamTarcze;
	/// <summary>
	/// When true, any non-player raycast hit spawns a pickup and destroys the hit object, not only
	/// colliders whose tag contains "c_".
	/// </summary>
	public bool niszczeKlocki;
	/// <summary>
	/// Force applied along mojPunktWyrzutu's forward axis in rzucWGraczaPrzedmiotem.
	/// </summary>
	public float silaRzucaniaPrzedmiotem = 500f;
	/// <summary>
	/// Used as the Slerp fraction after multiplying by Time.deltaTime, so with 1 at 60 frames per
	/// second each frame closes about 1/60 of the remaining angle.
	/// </summary>
	[Tooltip("Im więcej tym trudniej dla gracza. Przeciwnik szybciej się obraca.")]public float szybkoscObrotu = 1f;

	public int mojeZdrowie = 100;
	/// <summary>
	/// Set by the damage entry points just before zdrowie runs; if the weapon name matches no case,
	/// the value left by the previous hit is applied again.
	/// </summary>
	int wartoscDoOdjeciaHp;
	/// <summary>
	/// True while the unit is engaged; Update branches on it, and OnTriggerExit and death reset it.
	/// </summary>
	bool wkroczDoAkcji;

	/// <summary>
	/// Each value is chosen by matching the string globalData.dane.nazwaAktualnejBroni in
	/// dostalZBroni or dostalZBroniRzucanej.
	/// </summary>
	[Header("---Ile HP, odbiera mi poszczególna broń? (na strzał)---")]
	public int pistolet = 10;
	public int shotgun = 25;
	public int m16 = 20;
	public int minigun = 30;
	public int tesla = 50;
	public int bazooka = 100;
	public int c4 = 100;
	public int granat = 100;
	public int katana = 40;
	public int koktajl = 20;
	public int miotaczInt = 5;
	public int pila = 50;
	public int topor = 50;
	public int trucizna = 30;
	public int noz = 20;

	[Header("-----------INNE-----------")]
	public Animator mojAnimator;
	/// <summary>
	/// Parent of the weapon models; Start looks its children up by exact lowercase names, so
	/// renaming a child breaks equipping.
	/// </summary>
	public Transform mojeBronie;
	/// <summary>
	/// Indices 0 to 3 must follow the rodzajRzucanejBroni order, and index 4 is the projectile
	/// fired by Luk and Kusza, so at least five entries are needed.
	/// </summary>
	public GameObject[] mojeRzucaneBronie;
	public AudioSource mojeAudio;
	/// <summary>
	/// Origin of the hit raycast and spawn point for rockets and thrown items.
	/// </summary>
	public Transform mojPunktWystrzalu;
	/// <summary>
	/// Supplies the launch direction for thrown items and the spawn point and direction for bow and
	/// crossbow shots.
	/// </summary>
	public Transform mojPunktWyrzutu;

	public GameObject efektKrwi;
	public GameObject efektPodpalenia;
	public GameObject efektTrucizny;

	/// <summary>
	/// Checked in zniszcz: a dead human is removed only once this renderer is not visible.
	/// </summary>
	public SkinnedMeshRenderer mr;
	/// <summary>
	/// Enabled to chase, disabled near the home position in Update and briefly on hits.
	/// </summary>
	public NavMeshAgent nma;
	/// <summary>
	/// Destroyed in zdrowie when health reaches zero.
	/// </summary>
	public SphereCollider sphere;

	public GameObject rakieta;
	/// <summary>
	/// Launched by dodajFizyke and turned kinematic again by resetujRb.
	/// </summary>
	public Rigidbody rb;
	/// <summary>
	/// Optional drop spawned 5 units above the body on death.
	/// </summary>
	public GameObject zloteKlocki;
	public GameObject tarcza;
	/// <summary>
	/// Spawner whose aktualnaIloscJednostek is decremented whenever this unit is removed.
	/// </summary>
	public spawnPoint sp;

	/// <summary>
	/// The active weapon child; its name selects fire rate, sound and raycast range, and it is
	/// destroyed on death.
	/// </summary>
	GameObject bron;
	GameObject proxyEfekt;
	/// <summary>
	/// First child particle system of a firearm; it stays null for bows, melee and thrown weapons.
	/// </summary>
	ParticleSystem bronEfekt;
	/// <summary>
	/// Kept in a field so efektKrwiPostaci, which may run 0.6 s later via Invoke, still knows where
	/// to spawn blood.
	/// </summary>
	Vector3 punktTrafienia;
	/// <summary>
	/// Recorded in Start; OnTriggerExit sends the agent back here.
	/// </summary>
	Vector3 mojaPierwotnaPozycja;
	/// <summary>
	/// Marks that the unit already got within 8 units, so the fire schedule is cancelled only once
	/// on arrival and not every frame.
	/// </summary>
	bool stojePrzyGraczu;
	/// <summary>
	/// Records the home position and, for humans, activates one weapon model and its animator pose.
	/// </summary>
	void Start () {
		mojaPierwotnaPozycja = transform.position;
		if (kimJestem == rodzajPrzeciwnika.Czlowiekiem) {
			if (mamTarcze) {
				tarcza.SetActive (true);
			}

			// Throwers show the model of their thrown item instead of a firearm or melee weapon.
			if (mojeZachownie == zachowniePrzeciwnika.StojeIRzucamPrzedmiotami) {
				switch (mojaBronRzucana) {
				case rodzajRzucanejBroni.Granat:
					bron = mojeBronie.Find ("granat").gameObject;
					bron.SetActive (true);
					break;
				case rodzajRzucanejBroni.Koktajl:
					bron = mojeBronie.Find ("koktajl").gameObject;
					bron.SetActive (true);
					break;
				case rodzajRzucanejBroni.C4:
					bron = mojeBronie.Find ("c4").gameObject;
					bron.SetActive (true);
					break;
				case rodzajRzucanejBroni.Topor:
					bron = mojeBronie.Find ("topor").gameObject;
					bron.SetActive (true);
					break;
				}
			} else {
				switch (mojaBron) {
				case bronPrzecwinika.Pistolet:
					bron = mojeBronie.Find ("pistolet").gameObject;
					bron.SetActive (true);
					// The muzzle effect is expected as the weapon's first child; shotgun and m16
					// do the same.
					bronEfekt = bron.transform.GetChild (0).GetComponent<ParticleSystem> ();
					break;
				case bronPrzecwinika.Shotgun:
					bron = mojeBronie.Find ("shotgun").gameObject;
					bron.SetActive (true);
					bronEfekt = bron.transform.GetChild (0).GetComponent<ParticleSystem> ();
					mojAnimator.SetBool ("shotgun", true);
					break;
				case bronPrzecwinika.M16:
					bron = mojeBronie.Find ("m16").gameObject;
					bron.SetActive (true);
					bronEfekt = bron.transform.GetChild (0).GetComponent<ParticleSystem> ();
					mojAnimator.SetBool ("m16", true);
					break;
				case bronPrzecwinika.Luk:
					bron = mojeBronie.Find ("luk").gameObject;
					bron.SetActive (true);
					// Bow and crossbow reuse the shotgun pose; the crossbow below does likewise.
					mojAnimator.SetBool ("shotgun", true);
					break;
				case bronPrzecwinika.MieczSzeroki:
					bron = mojeBronie.Find ("mieczSzeroki").gameObject;
					bron.SetActive (true);
					break;
				case bronPrzecwinika.Kusza:
					bron = mojeBronie.Find ("kusza").gameObject;
					bron.SetActive (true);
					mojAnimator.SetBool ("shotgun", true);
					break;
				case bronPrzecwinika.MieczWaski:
					bron = mojeBronie.Find ("mieczWaski").gameObject;
					bron.SetActive (true);
					break;
				case bronPrzecwinika.Tasak:
					bron = mojeBronie.Find ("tasak").gameObject;
					bron.SetActive (true);
					break;
				case bronPrzecwinika.Kosa:
					bron = mojeBronie.Find ("kosa").gameObject;
					bron.SetActive (true);
					break;
				case bronPrzecwinika.NozDuzy:
					bron = mojeBronie.Find ("nozDuzy").gameObject;
					bron.SetActive (true);
					break;
				case bronPrzecwinika.BronSredniowiecznaA:
					bron = mojeBronie.Find ("bronSredniowiecznaA").gameObject;
					bron.SetActive (true);
					break;
				case bronPrzecwinika.BronSredniowiecznaB:
					bron = mojeBronie.Find ("bronSredniowiecznaB").gameObject;
					bron.SetActive (true);
					break;
				}
			}
		}
		else if(kimJestem == rodzajPrzeciwnika.CzolgiemLubHelikopterem){
			// A tank or helicopter set to plain chasing is upgraded so it also fires while
			// chasing.
			if (mojeZachownie == zachowniePrzeciwnika.BiegneDoGracza) {
				mojeZachownie = zachowniePrzeciwnika.BiegneDoGraczaIStrzelam;
			}
		}
		else if(kimJestem == rodzajPrzeciwnika.WyrzutniaRakiet){
			// A rocket launcher stops here and never starts chasing from Start. It only acts
			// through the idle branch of Update, which aims and fires while wkroczDoAkcji is false and the
			// agent is disabled.
			return;
		}

		// This behavior engages at once without waiting for the trigger, and OnTriggerExit ignores
		// it, so it never disengages; a bomber also reaches this check.
		if (mojeZachownie == zachowniePrzeciwnika.BiegneDoGraczaIStrzelamBezPrzerwy) {
			wkroczDoAkcji = true;
			nma.enabled = true;
			if (mojAnimator != null) {
				mojAnimator.SetBool ("biegnie", true);
			}
			strzelamWGracza ();
		}
	}
	/// <summary>
	/// Engages on any Player-tagged collider; only chasing behaviors switch the agent on,
	/// stationary ones just start aiming in Update.
	/// </summary>
	void OnTriggerEnter(Collider coll){
		if (coll.tag == "Player") {
			wkroczDoAkcji = true;

			if (mojeZachownie == zachowniePrzeciwnika.BiegneDoGracza || mojeZachownie == zachowniePrzeciwnika.BiegneDoGraczaIStrzelam) {
				nma.enabled = true;
				if (mojAnimator != null) {
					mojAnimator.SetBool ("biegnie", true);
				}
			}
		}
	}
	/// <summary>
	/// Disengages and stops the repeating fire and muzzle effect; moving units head home, and the
	/// idle branch of Update later disables the agent within 5 units of home.
	/// </summary>
	void OnTriggerExit(Collider coll){
		if (coll.tag == "Player" && mojeZachownie != zachowniePrzeciwnika.BiegneDoGraczaIStrzelamBezPrzerwy) {
			wkroczDoAkcji = false;
			CancelInvoke ("strzelajWGracza");
			if (mojAnimator != null) {
				mojAnimator.SetBool ("strzela", false);
			}
			if (bronEfekt != null) {
				bronEfekt.Stop ();
			}
			if (mojeZachownie != zachowniePrzeciwnika.StojeIStrzelam) {
				nma.SetDestination (mojaPierwotnaPozycja);
			}
		}
	}
	void Update () {
		if (wkroczDoAkcji) {
			//JEŻELI GRACZ JEST PRZYKLEJONY, ALE STOI W MIEJSCU TO MU TAM PATRZE I STRZELAM.
			if (mojeZachownie == zachowniePrzeciwnika.StojeIStrzelam || mojeZachownie == zachowniePrzeciwnika.StojeIRzucamPrzedmiotami) {
				patrzNaGraczIStrzelaj ();
			}
			//BIEGNE KU GRACZOWI, AJ NIE STRZELAM
			else if (mojeZachownie == zachowniePrzeciwnika.BiegneDoGracza) {
				// Chasers without a gun stop 5 units short; within 6 units of remaining path they
				// play the throw animation and start the attack schedule.
				nma.stoppingDistance = 5f;
				if (nma.enabled) {
					nma.SetDestination (globalData.dane.postacGlowna.transform.position);
				}
				if (nma.enabled && nma.hasPath && nma.remainingDistance <= 6) {
					mojAnimator.Play ("rzut_anim");
					strzelamWGracza ();
				}
			}
			//BIEGNE I STRZELAM (WIECZNIE)
			else if (mojeZachownie == zachowniePrzeciwnika.BiegneDoGraczaIStrzelam || mojeZachownie == zachowniePrzeciwnika.BiegneDoGraczaIStrzelamBezPrzerwy || mojeZachownie == zachowniePrzeciwnika.Neutralny) {
				// Machines hold 20 units away, humans 5.
				if (kimJestem != rodzajPrzeciwnika.Czlowiekiem) {
					nma.stoppingDistance = 20f;
				} else {
					nma.stoppingDistance = 5f;
				}
				if (nma.enabled) {
					nma.SetDestination (globalData.dane.postacGlowna.transform.position);
				}
				// Called every frame, but the IsInvoking checks inside keep only one fire schedule
				// running while it updates running and shooting flags.
				strzelamWGracza ();
			}
		} else {//JESLI GLOBALNA ZMIENNA WKROCZ DO AKCJI == FALSE
			// Idle: once back within 5 units of home, running stops and the agent is turned off.
			if (nma.enabled) {
				if (Vector3.Distance(transform.position, mojaPierwotnaPozycja) <= 5) {
					mojAnimator.SetBool ("biegnie", false);
					nma.enabled = false;
				}
			}
			else if (kimJestem == rodzajPrzeciwnika.WyrzutniaRakiet) {
				patrzNaGraczIStrzelaj ();
			}
		}
	}
	/// <summary>
	/// Performs a single shot; it is only ever run by name through InvokeRepeating or Invoke, and
	/// CancelInvoke elsewhere uses that same name.
	/// </summary>
	void strzelajWGracza(){
		//STRZELAM POCISKIEM
		if (kimJestem == rodzajPrzeciwnika.CzolgiemLubHelikopterem || kimJestem == rodzajPrzeciwnika.WyrzutniaRakiet || kimJestem == rodzajPrzeciwnika.Bombowcem) {
			// A bomber fires only when its path has 20 units or less left and uses force 10;
			// tanks, helicopters and launchers use 3000.
			if (kimJestem == rodzajPrzeciwnika.Bombowcem) {
				if (nma.remainingDistance <= 20) {
					stworzRakiete (10f);
				}
			} else {
				stworzRakiete (3000f);
			}
			return;
		}

		if (mojeZachownie != zachowniePrzeciwnika.StojeIRzucamPrzedmiotami) {
			//STRZELAM BRONIĄ DYSTANSOWĄ
			if (mojaBron == bronPrzecwinika.Luk || mojaBron == bronPrzecwinika.Kusza) {
				GameObject pocisk = Instantiate (mojeRzucaneBronie [4], mojPunktWyrzutu.transform.position, Quaternion.identity);
				obiektRzucany obiektRzucany = pocisk.GetComponent<obiektRzucany> ();
				pocisk.transform.rotation = mojPunktWyrzutu.transform.rotation;
				obiektRzucany.rzucanyPrzezWroga = true;
				obiektRzucany.collPrzeciwnika = this.gameObject.GetComponent<Collider>();
				Rigidbody rb = pocisk.GetComponent<Rigidbody> ();
				rb.AddForce (mojPunktWyrzutu.transform.TransformDirection(Vector3.forward * 1000f));
				return;// RETURN, BO NIE MA RAYCASTA, NIE CHCEMY MIEC ZBYT DUZO ARGUMENTOW SPRAWDZACYCH
			}
			RaycastHit hit;
			int dlugoscRaycasta;
			// No weapon or a melee weapon reaches 4 units; firearms reach 1000.
			if (bron == null || bron.name == "mieczSzeroki" || bron.name == "bronSredniowiecznaA" || bron.name == "bronSredniowiecznaB" || bron.name == "mieczWaski" || bron.name == "tasak" || bron.name == "kosa" || bron.name == "nozDuzy") {
				dlugoscRaycasta = 4;
			} else {
				dlugoscRaycasta = 1000;
			}

			// The return value is ignored; hit.collider stays null on a miss, which the check
			// below relies on.
			Physics.Raycast (mojPunktWystrzalu.position, transform.TransformDirection (Vector3.forward), out hit, dlugoscRaycasta);

			if (bron != null) {
				if (bron.name == "pistolet") {
					mojeAudio.PlayOneShot (globalData.dane.gameCtrl.wszystkieDzwieki [1], 1);
				} else if (bron.name == "shotgun") {
					mojeAudio.PlayOneShot (globalData.dane.gameCtrl.wszystkieDzwieki [2], 1);
				} else if (bron.name == "m16") {
					mojeAudio.PlayOneShot (globalData.dane.gameCtrl.wszystkieDzwieki [3], 1);
				}
			}

			if (hit.collider != null) {
				if (hit.collider.tag == "Player") {
					// Integer Random.Range excludes its upper bound, so the player loses 3 to 9
					// HP.
					int obr = UnityEngine.Random.Range (3, 10);
					globalData.dane.hpGracza (-obr);
				} else if (hit.collider.tag.Contains ("c_") || niszczeKlocki) {
					Instantiate (Resources.Load ("szescianyDoZebrania/" + hit.collider.tag), hit.collider.transform.position, Quaternion.identity);
					// Tags for multi-part objects (x2, x3, x4 and the listed _obrot tags) remove
					// the whole parent instead of only the hit child.
					if (hit.collider.tag.Contains ("x2") || hit.collider.tag == "c_drzwi1_obrot" || hit.collider.tag == "c_lodowka_obrot" || hit.collider.tag.Contains ("x4") || hit.collider.tag.Contains ("x3") || hit.collider.tag == "c_okno_wysokie_obrot") {
						Destroy (hit.collider.transform.parent.gameObject);
					} else
						Destroy (hit.transform.gameObject);
				}
			}
			// Stop before Play restarts the muzzle effect on every shot even if it is still
			// playing.
			if (bronEfekt != null) {
				bronEfekt.Stop ();
				bronEfekt.Play ();
			}
		}
		//RZUCAM PRZEDMIOTEM DO GRACZA
		else {
			// Throwers play the throw animation and release the item 0.967 s later; the IsInvoking
			// check keeps repeated calls from queuing several throws.
			if (!mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("rzut_anim")) {
				mojAnimator.Play ("rzut_anim");
			}
			if (!IsInvoking ("rzucWGraczaPrzedmiotem")) {
				Invoke ("rzucWGraczaPrzedmiotem", 0.967f);
			}
		}
	}
	/// <summary>
	/// Spawns the thrown item matching mojaBronRzucana at the firing point, marks it as
	/// enemy-thrown with this unit's collider, and pushes it along mojPunktWyrzutu's forward axis.
	/// </summary>
	void rzucWGraczaPrzedmiotem(){
		GameObject pocisk;
		Rigidbody rb;
		obiektRzucany obiektRzucany;
		switch (mojaBronRzucana){
			case rodzajRzucanejBroni.Granat:
				pocisk = Instantiate (mojeRzucaneBronie [0], mojPunktWystrzalu.transform.position, Quaternion.identity);
				obiektRzucany = pocisk.GetComponent<obiektRzucany> ();
				obiektRzucany.rzucanyPrzezWroga = true;
				obiektRzucany.collPrzeciwnika = this.gameObject.GetComponent<Collider>();
				rb = pocisk.GetComponent<Rigidbody> ();
				rb.AddForce (mojPunktWyrzutu.transform.TransformDirection(Vector3.forward * silaRzucaniaPrzedmiotem));
				break;
			case rodzajRzucanejBroni.Koktajl:
				pocisk = Instantiate (mojeRzucaneBronie [1], mojPunktWystrzalu.transform.position, Quaternion.identity);
				obiektRzucany = pocisk.GetComponent<obiektRzucany> ();
				obiektRzucany.rzucanyPrzezWroga = true;
				obiektRzucany.collPrzeciwnika = this.gameObject.GetComponent<Collider>();
				rb = pocisk.GetComponent<Rigidbody> ();
				rb.AddForce (mojPunktWyrzutu.transform.TransformDirection(Vector3.forward * silaRzucaniaPrzedmiotem));
				break;
			case rodzajRzucanejBroni.C4:
				pocisk = Instantiate (mojeRzucaneBronie [2], mojPunktWystrzalu.transform.position, Quaternion.identity);
				obiektRzucany = pocisk.GetComponent<obiektRzucany> ();
				obiektRzucany.rzucanyPrzezWroga = true;
				obiektRzucany.collPrzeciwnika = this.gameObject.GetComponent<Collider>();
				rb = pocisk.GetComponent<Rigidbody> ();
				rb.AddForce (mojPunktWyrzutu.transform.TransformDirection(Vector3.forward * silaRzucaniaPrzedmiotem));
				break;
			case rodzajRzucanejBroni.Topor:
				pocisk = Instantiate (mojeRzucaneBronie [3], mojPunktWystrzalu.transform.position, Quaternion.identity);
				obiektRzucany = pocisk.GetComponent<obiektRzucany> ();
				obiektRzucany.rzucanyPrzezWroga = true;
				obiektRzucany.collPrzeciwnika = this.gameObject.GetComponent<Collider>();
				rb = pocisk.GetComponent<Rigidbody> ();
				rb.AddForce (mojPunktWyrzutu.transform.TransformDirection(Vector3.forward * silaRzucaniaPrzedmiotem));
				break;
		}
	}
	/// <summary>
	/// Runs every frame for stationary units and idle launchers: turns part of the way toward the
	/// player, then keeps the fire schedule running.
	/// </summary>
	void patrzNaGraczIStrzelaj(){
		Quaternion lookOnTarget = Quaternion.LookRotation (globalData.dane.postacGlowna.transform.position - transform.position);

		Quaternion obecnyObrot = new Quaternion (0, transform.rotation.y, 0, transform.rotation.w);
		transform.rotation  = Quaternion.Slerp (obecnyObrot, lookOnTarget, szybkoscObrotu * Time.deltaTime);
		strzelamWGracza ();
	}
	/// <summary>
	/// Spawns a rocket aligned with the firing point, flags it as fired by an enemy machine, and
	/// pushes it forward scaled by silaWystrzalu.
	/// </summary>
	void stworzRakiete(float silaWystrzalu){
		GameObject proxyPocisk = Instantiate (rakieta, mojPunktWystrzalu.transform.position, Quaternion.identity);
		proxyPocisk.transform.rotation = mojPunktWystrzalu.transform.rotation;
		obiektRzucany obiektRzucany = proxyPocisk.GetComponent<obiektRzucany> ();
		obiektRzucany.rzucanyPrzezWroga = true;
		obiektRzucany.przezMaszyne = true;
		obiektRzucany.collPrzeciwnika = this.gameObject.GetComponent<Collider>();
		Rigidbody rb = proxyPocisk.GetComponent<Rigidbody> ();
		rb.AddForce (mojPunktWystrzalu.transform.TransformDirection (Vector3.forward) * silaWystrzalu);
	}

	/// <summary>
	/// Entry point for player hits: a flamethrower hit deals miotaczInt at once, a delayed melee
	/// hit deals damage 0.6 s later, and any other hit deals firearm damage immediately.
	/// </summary>
	public void dostalZBroni(Vector3 hitPoint, bool opoznijEfektKrwi, bool miotacz, GameObject trafionaPostac){
		punktTrafienia = hitPoint;
		if (miotacz == false) {
			// Melee hits return early, so the sound, agent pause, Neutralny and Tchorz reactions
			// and dezorientuj below are skipped for them.
			if (opoznijEfektKrwi) {
				switch (globalData.dane.nazwaAktualnejBroni) {
				case "topor":
					wartoscDoOdjeciaHp = topor;
					break;
				case "pila":
					wartoscDoOdjeciaHp = pila;
					break;
				case "katana":
					wartoscDoOdjeciaHp = katana;
					break;
				}
				Invoke ("efektKrwiPostaci", 0.6f);
				return;
			}
			switch (globalData.dane.nazwaAktualnejBroni) {
			case "pistolet":
				wartoscDoOdjeciaHp = pistolet;
				break;
			case "shotgun":
				wartoscDoOdjeciaHp = shotgun;
				break;
			case "m16":
				wartoscDoOdjeciaHp = m16;
				break;
			case "minigun":
				wartoscDoOdjeciaHp = minigun;
				break;
			case "tesla":
				wartoscDoOdjeciaHp = tesla;
				break;
			}
			efektKrwiPostaci ();
		} else {
			wartoscDoOdjeciaHp = miotaczInt;
			zdrowie ();
			// The fire effect is parented to the hit object passed in, so it moves with it.
			GameObject proxyEfektObj = Instantiate (efektPodpalenia, punktTrafienia, Quaternion.identity);
			proxyEfektObj.transform.parent = trafionaPostac.transform;
		}


		if (kimJestem != rodzajPrzeciwnika.Czlowiekiem) {
			mojeAudio.PlayOneShot (globalData.dane.gameCtrl.wszystkieDzwieki [11], 1);
		} else {
			mojeAudio.PlayOneShot (globalData.dane.gameCtrl.wszystkieDzwieki [9], 1);
		}
		if (bronEfekt != null) {
			bronEfekt.Stop ();
		}
		// Stationary shooters keep their agent state; everyone else is paused for one second until
		// dezorientuj.
		if (mojeZachownie != zachowniePrzeciwnika.StojeIStrzelam) {
			nma.enabled = false;
		}
		// A neutral unit turns hostile when hit: it engages, chases, and starts firing.
		if (mojeZachownie == zachowniePrzeciwnika.Neutralny) {
			wkroczDoAkcji = true;
			nma.enabled = true;
			if (mojAnimator != null) {
				mojAnimator.SetBool ("biegnie", true);
			}
			strzelamWGracza ();
		} else if (mojeZachownie == zachowniePrzeciwnika.Tchorz) {
			wkroczDoAkcji = true;
			nma.enabled = true;
			print ("ddd");
			// Example: at (10, 0, 5) the flee target lies between -90 and 110 on x and between -15
			// and 25 on z.
			nma.SetDestination (new Vector3 (transform.position.x + UnityEngine.Random.Range(-100f, 100f), transform.position.y, transform.position.z + UnityEngine.Random.Range(-20f, 20f)));
			if (mojAnimator != null) {
				mojAnimator.SetBool ("biegnie", true);
			}
		}
		Invoke ("dezorientuj", 1f);
	}
	/// <summary>
	/// Ends the one-second pause from dostalZBroni and cancels the fire schedule, so the next
	/// strzelamWGracza call starts a fresh one.
	/// </summary>
	void dezorientuj(){
		if (mojeZachownie != zachowniePrzeciwnika.StojeIStrzelam) {
			nma.enabled = true;
		}
		CancelInvoke ("strzelajWGracza");


	}
	/// <summary>
	/// Spawns blood at the stored hit point, restarts the hit animation from time 0, then applies
	/// the pending damage.
	/// </summary>
	void efektKrwiPostaci(){
		Instantiate (efektKrwi, punktTrafienia, Quaternion.identity);
		if (mojAnimator != null) {
			mojAnimator.Play ("dostal_anim", 0, 0);
		}
		zdrowie ();

		if (kimJestem != rodzajPrzeciwnika.Czlowiekiem) {
			mojeAudio.PlayOneShot (globalData.dane.gameCtrl.wszystkieDzwieki [11], 1);
		} else {
			mojeAudio.PlayOneShot (globalData.dane.gameCtrl.wszystkieDzwieki [9], 1);
		}
	}
	/// <summary>
	/// Explosive weapons also launch the body through dodajFizyke; the knife restarts the hit
	/// animation.
	/// </summary>
	public void dostalZBroniRzucanej(){//TA FUNKCJA JEST WYWOLYWANA PRZEZ OBIEKT RZUCANY
		switch (globalData.dane.nazwaAktualnejBroni) {
		case "trucizna":
			wartoscDoOdjeciaHp = trucizna;
			proxyEfekt = Instantiate (efektTrucizny, transform.position, Quaternion.identity);
			proxyEfekt.transform.parent = transform;
			break;
		case "koktajl":
			wartoscDoOdjeciaHp = koktajl;
			proxyEfekt = Instantiate (efektPodpalenia, transform.position + new Vector3 (0, 1, 0), Quaternion.identity);
			proxyEfekt.transform.parent = transform;
			break;
		case "granat":
			wartoscDoOdjeciaHp = granat;
			proxyEfekt = Instantiate (efektPodpalenia, transform.position + new Vector3 (0, 1, 0), Quaternion.identity);
			proxyEfekt.transform.parent = transform;
			dodajFizyke ();
			break;
		case "c4":
			wartoscDoOdjeciaHp = c4;
			proxyEfekt = Instantiate (efektPodpalenia, transform.position + new Vector3 (0, 1, 0), Quaternion.identity);
			proxyEfekt.transform.parent = transform;
			dodajFizyke ();
			break;
		case "bazooka":
			wartoscDoOdjeciaHp = bazooka;
			proxyEfekt = Instantiate (efektPodpalenia, transform.position + new Vector3 (0, 1, 0), Quaternion.identity);
			proxyEfekt.transform.parent = transform;
			dodajFizyke ();
			break;
		case "noz":
			wartoscDoOdjeciaHp = noz;
			proxyEfekt = Instantiate (efektKrwi, transform.position + new Vector3 (0, 1, 0), Quaternion.identity);
			proxyEfekt.transform.parent = transform;
			mojAnimator.Play ("dostal_anim", 0, 0);
			break;
		}

		// Nothing in this method schedules the agent back on; it stays off until a trigger entry
		// or a later dostalZBroni turns it on.
		nma.enabled = false;
		zdrowie ();
		mojeAudio.PlayOneShot (globalData.dane.gameCtrl.wszystkieDzwieki [9], 1);
	}
	/// <summary>
	/// Applies wartoscDoOdjeciaHp; at 0 or below the unit stops acting, rewards the player and
	/// schedules its removal.
	/// </summary>
	void zdrowie(){
		mojeZdrowie -= wartoscDoOdjeciaHp;
		if (mojeZdrowie <= 0) {
			Destroy (sphere);
			Destroy (bron);//ZNIKA CAŁA BRON, BO PISTOLET JEST DZIECKIEM BRONI
			wkroczDoAkcji = false;
			// Gives 5 to 14 experience, since integer Range excludes 15.
			int zdobyteDoswiadczenie = UnityEngine.Random.Range (5, 15);
			PlayerPrefs.SetInt ("expGained", PlayerPrefs.GetInt ("expGained") + zdobyteDoswiadczenie);
			// The level check reads the stored value before adding: with exp at 95 and a gain of
			// 10 it becomes 105, and the next kill levels up and resets it to 0.
			if (PlayerPrefs.GetInt ("exp") >= 100) {
				PlayerPrefs.SetInt ("lvlOfPlayer", PlayerPrefs.GetInt ("lvlOfPlayer") + 1);
				PlayerPrefs.SetInt ("exp", 0);
			} else {
				PlayerPrefs.SetInt ("exp", PlayerPrefs.GetInt ("exp") + zdobyteDoswiadczenie);
			}

			PlayerPrefs.SetInt ("killedEnemies", PlayerPrefs.GetInt ("killedEnemies") + 1);
			CancelInvoke ("strzelajWGracza");//ZEBY NA WSZELKI WYPADEK NIE STRZELAL PO SMIERCI
			if (mojAnimator != null) {
				mojAnimator.SetBool ("strzela", false);
				mojAnimator.Play ("die_anim");
			}
			if (bronEfekt != null) {
				bronEfekt.Stop ();
			}
			if (zloteKlocki != null) {
				Instantiate (zloteKlocki, new Vector3(this.transform.position.x, this.transform.position.y + 5, this.transform.position.z), Quaternion.identity);
			}
			//ZABLOKOWANIE ZEBY SPAWN NIE WYKRYL ŻE NADAL TO INSTANCJA ZOMBIE
			transform.tag = "Untagged";
			// First removal attempt after 0.2 s, then every 3 s until zniszcz destroys the object.
			InvokeRepeating ("zniszcz", 0.2f, 3f);
			globalData.dane.funkcjaPoziomow.dodajPunkt ();
			// Units named with pokemon are removed immediately, decrementing the zombie count and
			// the spawner count here instead of in zniszcz.
			if (transform.name.Contains ("pokemon")) {
				globalData.dane.aktualnaIloscZombie -= 1;
				sp.aktualnaIloscJednostek -= 1;
				Destroy (this.gameObject);
			}
		}
	}
	/// <summary>
	/// Decrements the counter of the first matching name; humans are removed only while off screen,
	/// machines on the first call.
	/// </summary>
	void zniszcz(){
		if (kimJestem == rodzajPrzeciwnika.Czlowiekiem) {
			if (!mr.isVisible) {
				if (transform.name.Contains ("zolnierz")) {
					globalData.dane.aktualnaIloscZolnierzy --;
				} else if (transform.name.Contains ("zombie")) {
					globalData.dane.aktualnaIloscZombie --;
				} else if (transform.name.Contains ("policjant")) {
					globalData.dane.aktualnaIloscPolicji --;
				} else if (transform.name.Contains ("terrorysta")) {
					globalData.dane.aktualnaIloscTerrorystow --;
				}
				sp.aktualnaIloscJednostek -= 1;
				Destroy (this.gameObject);
			}
		} else {
			if (transform.name.Contains ("czolg")) {
				globalData.dane.aktualnaIloscCzolgow --;
			}else if (transform.name.Contains ("helikopter")) {
				globalData.dane.aktualnaIloscHelikopterow --;
			} else if (transform.name.Contains ("wyrzutnia")) {
				globalData.dane.aktualnaIloscWyrzutni --;
			}else if (transform.name.Contains ("bombowiec")) {
				globalData.dane.aktualnaIloscBombowcow --;
			}
			print ("sssss");
			sp.aktualnaIloscJednostek -= 1;
			Destroy (this.gameObject);
		}
	}
	/// <summary>
	/// Sets running and shooting animator flags from the remaining path distance and starts the
	/// repeating shot if none is running.
	/// </summary>
	void strzelamWGracza(){
		float szybkoscStrzelania = 0;
		if (mojeZachownie == zachowniePrzeciwnika.BiegneDoGraczaIStrzelam || mojeZachownie == zachowniePrzeciwnika.BiegneDoGraczaIStrzelamBezPrzerwy) {
			if (nma.enabled) {
				// Within 8 units the first arrival cancels the current schedule so it restarts
				// below at the stationary fire rate.
				if (nma.remainingDistance <= 8) {
					if (!stojePrzyGraczu) {
						stojePrzyGraczu = true;
						CancelInvoke ("strzelajWGracza");
					}
					if (mojAnimator != null) {
						mojAnimator.SetBool ("biegnie", false);
						mojAnimator.SetBool ("strzela", true);
					}
				} else {
					stojePrzyGraczu = false;
					if (mojAnimator != null) {
						mojAnimator.SetBool ("strzela", false);
						mojAnimator.SetBool ("biegnie", true);
					}
				}
			}
		} else {
			if (mojAnimator != null) {
				mojAnimator.SetBool ("strzela", true);
			}
		}
		// Intervals per weapon: pistol 0.767 s, shotgun 0.4 s, m16 0.783 s, bow and crossbow 0.8
		// s, with the first shot after 0.07 s; the hit animation is never interrupted.
		if (kimJestem == rodzajPrzeciwnika.Czlowiekiem) {
			if (!IsInvoking ("strzelajWGracza")) {
				if (bron != null) {
					if (bron.name == "pistolet") {
						szybkoscStrzelania = 0.767f;
						AnimatorStateInfo stateInfo = mojAnimator.GetCurrentAnimatorStateInfo (0);
						if (!stateInfo.IsName ("dostal_anim")) {
							mojAnimator.Play ("pistolet_anim");
						}
					} else if (bron.name == "shotgun") {
						szybkoscStrzelania = 0.4f;
						AnimatorStateInfo stateInfo = mojAnimator.GetCurrentAnimatorStateInfo (0);
						if (!stateInfo.IsName ("dostal_anim")) {
							mojAnimator.Play ("shotgun_anim");
						}
					} else if (bron.name == "m16") {
						szybkoscStrzelania = 0.783f;
						AnimatorStateInfo stateInfo = mojAnimator.GetCurrentAnimatorStateInfo (0);
						if (!stateInfo.IsName ("dostal_anim")) {
							mojAnimator.Play ("minigun_anim");
						}
					} else if (bron.name == "luk" || bron.name == "kusza") {
						szybkoscStrzelania = 0.8f;
						AnimatorStateInfo stateInfo = mojAnimator.GetCurrentAnimatorStateInfo (0);
						if (!stateInfo.IsName ("dostal_anim")) {
							mojAnimator.Play ("shotgun_anim");
						}
					} else {
						InvokeRepeating ("strzelajWGracza", 0.967f, 0.967f);
					}
					InvokeRepeating ("strzelajWGracza", 0.07f, szybkoscStrzelania);
				} else {
					// Without a weapon object the attack repeats every 0.967 s.
					InvokeRepeating ("strzelajWGracza", 0.967f, 0.967f);
				}
			}
		} else if (kimJestem == rodzajPrzeciwnika.CzolgiemLubHelikopterem || kimJestem == rodzajPrzeciwnika.WyrzutniaRakiet || kimJestem == rodzajPrzeciwnika.Bombowcem) {
			if (!IsInvoking ("strzelajWGracza")) {
				// Machines first fire after 2 s, then at an interval drawn once between 4 and 6 s
				// when the schedule is created.
				InvokeRepeating ("strzelajWGracza", 2f, UnityEngine.Random.Range (4f, 6f));
			}
		}
	}

	/// <summary>
	/// Scheduled by dodajFizyke to stop the physics launch.
	/// </summary>
	void resetujRb(){
		if (rb != null) {
			rb.isKinematic = true;
		}
	}
	/// <summary>
	/// Makes the body dynamic and pushes it up and sideways; the integer ranges give x and z from
	/// 100 to 499 and y from 700 to 1199.
	/// </summary>
	void dodajFizyke(){
		if (rb != null) {
			rb.isKinematic = false;
			rb.AddForce (new Vector3(UnityEngine.Random.Range(100, 500), UnityEngine.Random.Range(700, 1200), UnityEngine.Random.Range(100, 500)));
			// The rigidbody is returned to kinematic after 5 s.
			Invoke ("resetujRb", 5f);
		}
	}
}

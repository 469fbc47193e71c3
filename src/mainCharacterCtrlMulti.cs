/*
 * Runs one networked player avatar in an online Photon match. The owning client reads touch input
 * to move, jump and toggle a jetpack. Every other client shows a copy whose skin, nickname,
 * carried flags and animation arrive through OnPhotonSerializeView. Damage arrives as RPCs: a
 * fatal hit updates shared room custom properties (team points, per-player points or dropped
 * flags, depending on the room's "m" value), rewards the killer through a buffered RPC chain, and
 * leaves for the "stats" scene after three seconds. Every client watches room property changes to
 * show the point banner or the match result, using the remaining time from a scene
 * InRoomRoundTimer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CnControls;
using UnityEngine.SceneManagement;

/*Klasa kontroluje postac w trybie online*/

public class mainCharacterCtrlMulti : Photon.PunBehaviour {
	/// <summary>
	/// Removed on copies owned by other clients, so only the owner's avatar is moved through it.
	/// </summary>
	[HideInInspector] public CharacterController _rBody;
	public float _speedMovement;
	private GameObject mainCamera;
	public float rotateSpeed;
	RaycastHit hit;
	public GameObject skok;
	/// <summary>
	/// True while the jetpack is on; it switches movement to camera-relative flight with no added
	/// gravity.
	/// </summary>
	bool jetpackBool = false;
	public GameObject cameraDie;
	public GameObject UIGry;
	public GameObject carCtrl,carIn;
	/// <summary>
	/// Climb offset added to the height on each frame of lecDoGory; it goes back to 0 when the
	/// climb ends.
	/// </summary>
	float yPos = 0;
	/// <summary>
	/// Limit for yPos: 0.3 for a jump, 0.5 for the jetpack.
	/// </summary>
	float wartoscPodskoku = 0;
	/// <summary>
	/// While set, the per-step downward push in FixedUpdate is skipped so it does not cancel the
	/// climb.
	/// </summary>
	bool trwaSkok= false;
	public Transform canvas;
	public GameObject cam;
	public Animator mojAnimator;
	public Transform tabelaItemow2;
	public Transform tabelaItemow;
	public Transform tabelaItemowDolna;
	/// <summary>
	/// Number of the chosen skin; it selects the material "materialyMulti/&lt;number&gt;" and is
	/// sent to other clients.
	/// </summary>
	int mojaTex;
	public Renderer ren;
	PhotonView pv;
	public UnityEngine.Object pc;
	/// <summary>
	/// Animation code sent over the network: 0 pistolet_anim, 1 shotgun_anim, 2 rzut_anim, 3
	/// minigun_anim, 4 idle, 5 biegnie, 6 dostal_anim, 7 die_anim.
	/// </summary>
	private int nazwaAnim;
	public instalujDaneMulti gameCtrl;
	public Transform wszystkieBronie;
	ParticleSystem ps;
	/// <summary>
	/// Health starts at 100, and the bar width is this value divided by 100.
	/// </summary>
	public int hpWartosc;
	public Text hp;
	/// <summary>
	/// Hit box added only on copies of other players' avatars; a fatal hit destroys it on the other
	/// clients.
	/// </summary>
	BoxCollider bc;
	public GameObject nickname;
	public TextMesh nicknameTxt;
	public string nicknameStr;
	public GameObject pasekEnergii,pasekEnergiiParent;
	//flaga
	public Transform prawaReka;
	/// <summary>
	/// This player's team, 0 or 1, chosen from the player count on enable and stored as the player
	/// property "kolorFlagi".
	/// </summary>
	int rodzajFlagi;
	/// <summary>
	/// Which flags show in prawaReka: 0 child 0, 1 child 1, 2 both, any other value (3 after a
	/// death) none; sent to other clients.
	/// </summary>
	public int flagaAktywna;
	public GameObject plusOne;
	public  ExitGames.Client.Photon.Hashtable wynik;
	public Transform timeout;
	/// <summary>
	/// Points needed to win; compared for equality with the team or player score.
	/// </summary>
	public int SCORE;
	/// <summary>
	/// Seconds left, copied from the round timer while above 1; once at or below 1 it stops
	/// updating and the match is marked over.
	/// </summary>
	public float TIME;
	public Text odliczanyCzas;
	public GameObject strzelanieZrobota;
	public GameObject strzelanieZczolgu;
	/// <summary>
	/// Filled only at match end in mode "2", with every "&lt;nick&gt;_name" key; wynikiInt holds
	/// the matching scores at the same index.
	/// </summary>
	public List<string> wyniki = new List<string>();
	public List<int> wynikiInt = new List<int>();
	public GameObject [] robotObjsToDisable;
	public RectTransform celownik;
	public GameObject joystick;
	public GameObject touchpad;
	public GameObject airplaneCtrls;
	/// <summary>
	/// Guards the single write of "koniecGry" = true from this client.
	/// </summary>
	bool wylacz = false;
	// Set once the match end is shown, so later room property changes do not count it again.
	bool wracaDoMenu = false;
	InRoomRoundTimer timer;


	void OnEnable () {
		hpWartosc = 100;
		hp.text = hpWartosc.ToString()+" 生命";
		// int.Parse throws if the saved "wyborPostaci" string is not a whole number.
		mojaTex = int.Parse(PlayerPrefs.GetString("wyborPostaci"));
		_rBody = GetComponent<CharacterController>();
		pv = transform.GetComponent<PhotonView>();

		//odliczanie czasu do konca srodka gry
		timer = FindObjectOfType<InRoomRoundTimer>();
		// Enabled on every client, whether or not this avatar is owned here.
		timer.enabled = true;

		if (pv.isMine){
			// Match counters later shown in the stats scene start from zero for this player.
			if(pv.owner==PhotonNetwork.player){
				PlayerPrefs.SetInt("expGained",0);
				PlayerPrefs.SetInt("coinsEarned",0);
				PlayerPrefs.SetInt("killedEnemies",0);
			}

			// Team from the player count: with 2 players in the room this player gets team 1, with
			// 3 players team 0. In room mode "0" the matching flag is also shown in the right
			// hand.
			if(PhotonNetwork.playerList.Length%2==0){
				if((string)PhotonNetwork.room.customProperties["m"]=="0"){
					prawaReka.GetChild(1).gameObject.SetActive(true);
					flagaAktywna = 1;
				}
				
				rodzajFlagi = 1;
			}else{
				if((string)PhotonNetwork.room.customProperties["m"]=="0"){
					prawaReka.GetChild(0).gameObject.SetActive(true);
					flagaAktywna = 0;
				}
				rodzajFlagi = 0;
			}

			PhotonPlayer player = PhotonNetwork.player;   // get a reference to the payer using the global property
			ExitGames.Client.Photon.Hashtable mojeCP = new ExitGames.Client.Photon.Hashtable();

			// The first owner to get here creates both team scores, "dlaKogoPkt" = -1 (no point
			// yet), "koniecGry" = false and its own per-player score. Later owners only add their
			// own "<nick>_name" key with 0.
			if(!PhotonNetwork.room.customProperties.ContainsKey("red")){
				ExitGames.Client.Photon.Hashtable customProps = new ExitGames.Client.Photon.Hashtable() { {"red",0},{"blue",0},{"dlaKogoPkt",-1},{"koniecGry",false},{PhotonNetwork.player.name+"_name",0} };
				PhotonNetwork.room.SetCustomProperties (customProps, null, false);
			}else{
				ExitGames.Client.Photon.Hashtable pomHash = PhotonNetwork.room.customProperties;
				if(!pomHash.ContainsKey(PhotonNetwork.player.name+"_name")){
					pomHash.Add(PhotonNetwork.player.name+"_name",0);
					PhotonNetwork.room.SetCustomProperties (pomHash, null, false);
				}
			}

			mojeCP.Add("kolorFlagi",rodzajFlagi);
			player.SetCustomProperties(mojeCP);   // assign the custom properties

			nicknameStr = PlayerPrefs.GetString("nick");
			// Detaching makes the owner's UI a root object, no longer moved with the avatar.
			canvas.SetParent(null);
			ren.material = Resources.Load("materialyMulti/"+mojaTex) as Material;
			// The owner does not see its own name tag.
			Destroy(nickname);
		}else{
			// Remote copies get a 1 x 3.2 x 1 box to be hit, and lose the camera, the
			// CharacterController and pc, since only the owner moves the avatar.
			bc = transform.gameObject.AddComponent<BoxCollider>();
			bc.size = new Vector3(1,3.2f,1);
			Destroy(pc);
			canvas.gameObject.SetActive(false);
			Destroy(cam);
			Destroy(_rBody);
		}
	}


	/// <summary>
	/// Writer and reader must keep the same order: skin, nickname, team, active flags, then the
	/// animation code. A change on one side needs the same change on the other.
	/// </summary>
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		if (stream.isWriting)
		{
			stream.Serialize(ref mojaTex);
			stream.Serialize(ref nicknameStr);
			stream.Serialize(ref rodzajFlagi);
			stream.Serialize(ref flagaAktywna);
			// Only the first matching state is sent; if none of the eight states is playing, the
			// previous code is sent again.
			if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("pistolet_anim")){
				nazwaAnim = 0;
			}else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("shotgun_anim")){
				nazwaAnim = 1;
			}else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("rzut_anim")){
				nazwaAnim = 2;
			}else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("minigun_anim")){
				nazwaAnim = 3;
			}else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("idle")){
				nazwaAnim = 4;
			}else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("biegnie")){
				nazwaAnim = 5;
			}else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("dostal_anim")){
				nazwaAnim = 6;
			}else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("die_anim")){
				nazwaAnim = 7;
			}
			stream.SendNext(nazwaAnim);
		}else{
			// The material is reloaded on every received update.
			stream.Serialize(ref mojaTex); 
			ren.material = Resources.Load("materialyMulti/"+mojaTex) as Material;
			stream.Serialize(ref nicknameStr);
			nicknameTxt.text = nicknameStr;
			//flaga
			string typGry = (string)PhotonNetwork.room.customProperties["m"];
			rodzajFlagi = (int)stream.ReceiveNext();
			flagaAktywna = (int)stream.ReceiveNext();
			// Flags in hand are shown only when the room mode is "0".
			if(typGry=="0"){
				if(flagaAktywna==1){
					prawaReka.GetChild(1).gameObject.SetActive(true);
					prawaReka.GetChild(0).gameObject.SetActive(false);
				}else if(flagaAktywna==0){
					prawaReka.GetChild(0).gameObject.SetActive(true);
					prawaReka.GetChild(1).gameObject.SetActive(false);
				}else if(flagaAktywna==2){
					prawaReka.GetChild(1).gameObject.SetActive(true);
					prawaReka.GetChild(0).gameObject.SetActive(true);
				}else{
					prawaReka.GetChild(1).gameObject.SetActive(false);
					prawaReka.GetChild(0).gameObject.SetActive(false);
				}
			}

			nazwaAnim = (int)stream.ReceiveNext();
			// Shooting codes 0, 1 and 3 restart the weapon particles, and idle, running and hit
			// codes stop them. Code 6 replays the hit animation from its start.
			if (nazwaAnim == 0){
				mojAnimator.Play ("pistolet_anim");
				wlaczEfekt();
			}else if (nazwaAnim == 1){
				mojAnimator.Play ("shotgun_anim");
				wlaczEfekt();
			}else if (nazwaAnim == 2){
				mojAnimator.Play ("rzut_anim");
			}else if (nazwaAnim == 3){
				mojAnimator.Play ("minigun_anim");
				wlaczEfekt();
			}else if (nazwaAnim == 4){
				mojAnimator.Play ("idle");
				wylaczEfekt();
			}else if (nazwaAnim == 5){
				mojAnimator.Play ("biegnie");
				wylaczEfekt();
			}else if (nazwaAnim == 6){
				mojAnimator.Play ("dostal_anim",-1,0);
				wylaczEfekt();
			}else if (nazwaAnim == 7){
				mojAnimator.Play ("die_anim");
			}
		}
	}

	/// <summary>
	/// Finds the selected weapon by name under wszystkieBronie and restarts the particle system on
	/// its first child. It keeps that system in ps so wylaczEfekt can stop it later.
	/// </summary>
	void wlaczEfekt(){
		Transform bron = wszystkieBronie.Find(gameCtrl.nazwaWybranejBroni);
		ps = bron.GetChild(0).GetComponent<ParticleSystem>();
		ps.Stop();
		ps.Play();
	}

	[PunRPC]
	void dostalZGranata(int id){
		// A grenade hit is handled like any hit from player id.
		graczDostalOdInnegoGracza(id);
	}

	[PunRPC]
	void graczDostalOdBota(){
		// Each hit removes 5 to 9 health, since integer Random.Range excludes its maximum. At zero
		// or below, other clients drop the hit box, the death animation plays, child 0 is shown,
		// and restartLevel leaves the match after three seconds, with no score or reward.
		hpWartosc -= UnityEngine.Random.Range(5,10); 
		hp.text = hpWartosc.ToString()+" 生命";
		pasekEnergii.transform.localScale = new Vector3((float)hpWartosc/100f,1,1);
		if(hpWartosc<=0){
			pv.RPC("zniszczCollBot",PhotonTargets.OthersBuffered);
			pasekEnergii.transform.localScale = Vector3.zero;
			hp.text = "0 生命";
			mojAnimator.Play("die_anim");
			canvas.gameObject.SetActive(false);
			transform.GetChild(0).gameObject.SetActive(true);
			Invoke("restartLevel",3f);
			return;
		}
	}

	[PunRPC]
	void graczDostalOdInnegoGracza(object id){
		// A hit still on its way when the player died changes nothing, so the death is scored once.
		if(hpWartosc<=0){
			return;
		}
		// Example: health 12 and a roll of 7 give 5 and replay the hit animation; a next roll of 6
		// gives -1 and runs the death path.
		hpWartosc -= UnityEngine.Random.Range(5,10); 
		hp.text = hpWartosc.ToString()+" 生命";
		pasekEnergii.transform.localScale = new Vector3((float)hpWartosc/100f,1,1);
		if(hpWartosc<=0){
			int idKogo = (int)id;
			
			// Buffered so clients joining later also remove this avatar's hit box; zniszczColl
			// then sends the rewards on the killer's client.
			pv.RPC("zniszczColl",PhotonTargets.OthersBuffered,idKogo);
			pasekEnergii.transform.localScale = Vector3.zero;
			hp.text = "0 生命";
			mojAnimator.Play("die_anim");
			canvas.gameObject.SetActive(false);
			transform.GetChild(0).gameObject.SetActive(true);

			ExitGames.Client.Photon.Hashtable hash = PhotonNetwork.room.customProperties;
			string typGry = (string)hash["m"];
			//flaga
			if(typGry=="0"){
				if((int)PhotonNetwork.player.customProperties["kolorFlagi"]==0){
					if(prawaReka.GetChild(0).gameObject.activeInHierarchy&&prawaReka.GetChild(1).gameObject.activeInHierarchy){
						PhotonNetwork.Instantiate( "flaga_czerwona", transform.position +Vector3.forward*5f, Quaternion.identity, 0 );
						PhotonNetwork.Instantiate( "flaga_niebieska", transform.position +Vector3.forward*10f, Quaternion.identity, 0 );
					}else if(prawaReka.GetChild(0).gameObject.activeInHierarchy){
						PhotonNetwork.Instantiate( "flaga_czerwona", transform.position +Vector3.forward*5f, Quaternion.identity, 0 );
					}
				}else{
					if(prawaReka.GetChild(0).gameObject.activeInHierarchy&&prawaReka.GetChild(1).gameObject.activeInHierarchy){
						PhotonNetwork.Instantiate( "flaga_czerwona", transform.position +Vector3.forward*5f, Quaternion.identity, 0 );
						PhotonNetwork.Instantiate( "flaga_niebieska", transform.position +Vector3.forward*10f, Quaternion.identity, 0 );
					}else if(prawaReka.GetChild(1).gameObject.activeInHierarchy){
						PhotonNetwork.Instantiate( "flaga_niebieska", transform.position +Vector3.forward*5f, Quaternion.identity, 0 );
					}
				}
				if(prawaReka.GetChild(0).gameObject.activeInHierarchy||prawaReka.GetChild(1).gameObject.activeInHierarchy){
					foreach (Transform child in prawaReka){
						child.gameObject.SetActive(false);
					}
					flagaAktywna = 3;
				}
				
			}else if(typGry=="1"){
				if((int)pv.owner.customProperties["kolorFlagi"]==0){
					ExitGames.Client.Photon.Hashtable hash2 = PhotonNetwork.room.customProperties;
					int punkty = (int)hash2["blue"];
					punkty++;
					hash2["blue"] =  punkty;
					hash2["dlaKogoPkt"] =  1;
					PhotonNetwork.room.SetCustomProperties (hash, null, false);
				}else{
					ExitGames.Client.Photon.Hashtable hash1 = PhotonNetwork.room.customProperties;
					int punkty = (int)hash1["red"];
					punkty++;
					hash1["red"] =  punkty;
					hash1["dlaKogoPkt"] =  0;
					PhotonNetwork.room.SetCustomProperties (hash1, null, false);
				}			 
			}else if(typGry=="2"){
				// Mode "2": the killer's "<nick>_name" score rises and "dlaKogoPkt" holds the
				// killer's nick. Clearing the "Player" tag keeps a second death from scoring until
				// restartLevel sets it back.
				if(transform.tag=="Player"){
					ExitGames.Client.Photon.Hashtable hash2 = PhotonNetwork.room.customProperties;
					int punkty = (int)hash2[PhotonPlayer.Find((int)id).name+"_name"];
					punkty++;
					hash2[PhotonPlayer.Find((int)id).name+"_name"] =  punkty; //dodajemy dla niego punkcik
					hash2["dlaKogoPkt"] =  PhotonPlayer.Find((int)id).name;
					PhotonNetwork.room.SetCustomProperties (hash2, null, false);

					transform.tag = "Untagged";
				}
			}


			Invoke("restartLevel",3f);
		}else{
			// A hit that is not fatal replays the hit animation from the start.
			mojAnimator.Play("dostal_anim",-1,0);
		}
	}


	[PunRPC]
	void zniszczColl(int idOfPlayer){
		// Every other client (and each later joiner replaying the buffered call) drops the collider,
		// but only the killer's client sends the killer's stats, so they are given once.
		if(bc!=null && idOfPlayer == PhotonNetwork.player.ID){
			pv.RPC("aktualnijStats",PhotonPlayer.Find(idOfPlayer));
		}
		Destroy(bc);
	}

	[PunRPC]
	void zniszczCollBot(){
		// Bot kills give no rewards, so only the hit box is removed.
		if(bc!=null){
			Destroy(bc);
		}
	}


	[PunRPC]
	void aktualnijStats(){
		//exp
		var zdobytyExp = UnityEngine.Random.Range(5,15);
		PlayerPrefs.SetInt("expGained",(PlayerPrefs.GetInt("expGained")+zdobytyExp));
		if(PlayerPrefs.GetInt("exp")>=100){
			PlayerPrefs.SetInt("lvlOfPlayer",(PlayerPrefs.GetInt("lvlOfPlayer")+1));
			PlayerPrefs.SetInt("exp",0);
		}else{
			PlayerPrefs.SetInt("exp",(PlayerPrefs.GetInt("exp")+zdobytyExp));

		}
		
		var zdobyteMonety = UnityEngine.Random.Range(1,10);
		PlayerPrefs.SetInt("coinsEarned",(PlayerPrefs.GetInt("coinsEarned")+zdobyteMonety));
		PlayerPrefs.SetInt("monety",(PlayerPrefs.GetInt("monety")+zdobyteMonety));

		PlayerPrefs.SetInt("killedEnemies",(PlayerPrefs.GetInt("killedEnemies")+1));
	}


	void restartLevel(){
		// Resets the avatar to full health at the origin, then disconnects and loads "stats", so
		// the reset only lasts until the scene changes.
		transform.tag = "Player";
		transform.position = Vector3.zero;
		canvas.gameObject.SetActive(true);
		transform.GetChild(0).gameObject.SetActive(false);
		hpWartosc = 100;
		hp.text = hpWartosc.ToString()+" 生命";
		pasekEnergii.transform.localScale = new Vector3((float)hpWartosc/100f,1,1);
		mojAnimator.Play("idle");
		PhotonNetwork.Disconnect();
		SceneManager.LoadScene("stats");
	}





	void wylaczEfekt(){
		// ps stays null until a shooting effect has played.
		if(ps!=null){
			ps.Stop();
		}
	}

	void OnConnectionFail(){
		SceneManager.LoadScene("stats");
	}
		
	void FixedUpdate () {
		// Any lost connection ends in the "stats" scene.
		if(PhotonNetwork.connectionState == ConnectionState.Disconnected) {
	    	SceneManager.LoadScene("stats");
		}


		// Example: a timer at 12.5 shows "12.500". Once TIME is 1 or less the clock shows 0.0, and
		// this client writes "koniecGry" = true once, which ends the match through
		// OnPhotonCustomRoomPropertiesChanged.
		if(TIME>1f){
			TIME = timer.reamingTime;
			odliczanyCzas.text = string.Format("Remaining time: {0:0.000}", timer.reamingTime);
		}else{
			odliczanyCzas.text = "Remaining time: 0.0";
			if(!wylacz){
				ExitGames.Client.Photon.Hashtable hash2 = PhotonNetwork.room.customProperties;
				hash2["koniecGry"] =  true;
				PhotonNetwork.room.SetCustomProperties (hash2, null, false);
				wylacz = true;
			}
		}

		if(pv.isMine){
			//poruszanie sie po X i Z w zaleznosci od punktu widzenia kamesy

			Vector3 move = new Vector3(CnInputManager.GetAxis("Horizontal"), CnInputManager.GetAxis("Vertical"), 0);
			// Ground movement turns stick x and y into local x and z at _speedMovement, with an
			// extra downward push of 9.81 per second unless jumping. The running flag is set only
			// when it changes.
			if(move.sqrMagnitude > 0.001f && !jetpackBool){
				if(!mojAnimator.GetBool("biegnie")){
					mojAnimator.SetBool("biegnie",true);
				}
				_rBody.SimpleMove(this.transform.TransformDirection(move.x, 0, move.y)*_speedMovement);
				if(!trwaSkok) _rBody.Move(Vector3.down*9.81f*Time.deltaTime);
			}else if(move.sqrMagnitude > 0.001f && jetpackBool){
				if(!mojAnimator.GetBool("biegnie")){
					mojAnimator.SetBool("biegnie",true);
				}
				_rBody.Move(Camera.main.transform.TransformDirection(move.x, 0, move.y)*0.25f);
			}else if(!jetpackBool){
				if(mojAnimator.GetBool("biegnie")){
					mojAnimator.SetBool("biegnie",false);
				}
				if(!trwaSkok) _rBody.Move(Vector3.down*9.81f*Time.deltaTime);
			}

			// Falling below gameCtrl.ponizejPowierchni sets health to 0 and runs the bot-hit death
			// path.
			if(transform.position.y <= gameCtrl.ponizejPowierchni){
				//spadl z komputera, zbij hp
				hpWartosc = 0;
				graczDostalOdBota();
			}
		}else{
			// The remote name tag and health bar turn toward the local camera.
			nickname.transform.LookAt(Camera.main.transform);
			pasekEnergiiParent.transform.LookAt(Camera.main.transform);
		}
 	}


	void odswiezCzas(){
		ExitGames.Client.Photon.Hashtable hash;
		// Only the master client counts TIME down by one per call and publishes it as room key
		// "c", marking the match over once at 0. Every client shows "c".
		if(PhotonNetwork.player.isMasterClient){
			hash = PhotonNetwork.room.customProperties;
			if(TIME>0f){
				TIME-=1;
			}else{
				if(!wylacz){
					ExitGames.Client.Photon.Hashtable hash2 = PhotonNetwork.room.customProperties;
					hash2["koniecGry"] =  true;
					PhotonNetwork.room.SetCustomProperties (hash2, null, false);
					wylacz = true;
				}
			}
			hash["c"] = TIME;
			PhotonNetwork.room.SetCustomProperties (hash, null, false);
		}
		odliczanyCzas.text = "TIME LEFT: " + (PhotonNetwork.room.customProperties["c"]).ToString()+" sek";
	}

    //kontroler_podskoku
	IEnumerator lecDoGory() {
		// Raises the avatar by yPos each frame while yPos grows by the frame time, so the climb
		// speeds up until yPos passes wartoscPodskoku. Example, jump (0.3) at 60 frames per
		// second: 18 frames, rising about 0.0167 x (1+...+18), or about 2.85 units.
		trwaSkok = true;
		while (yPos <= wartoscPodskoku) {
			yPos += Time.deltaTime;
			transform.position = new Vector3(transform.position.x, transform.position.y + yPos, transform.position.z); 
			yield return null;
		}
		trwaSkok = false;
		yPos = 0;
	}

	public void podskok(){
		// Jumps only from the ground, so a call in mid-air does nothing.
		if(_rBody.isGrounded){
			wartoscPodskoku = 0.3f;
			StartCoroutine("lecDoGory");
		}
	}

	public void jetpack(){
		// Each call toggles the jetpack: switching it on starts a 0.5 climb and hides skok,
		// switching it off shows skok again.
		wartoscPodskoku = 0.5f;

		if(!jetpackBool){
			StartCoroutine("lecDoGory");
			skok.SetActive(false);
		}else{
			skok.SetActive(true);
		}
		jetpackBool = !jetpackBool;

	}

	void OnPhotonCustomRoomPropertiesChanged()  // Photon custom properties event - called when custom properties are changed
	{
		if(wracaDoMenu){
			return;
		}
		wynik = PhotonNetwork.room.customProperties;
		string typGry = (string)wynik["m"];


		//punktowa wersja!
		if(typGry=="2"){
			// "dlaKogoPkt" is "-1" until a point is scored in mode "2", and after that holds the
			// scorer's nick, whose score is looked up.
			string kto = wynik["dlaKogoPkt"].ToString();
			//gracz kazdy z osobna liczy punkty
			int ile = 0;
		
			if(wynik.ContainsKey(kto+"_name")){
				ile = (int)wynik[kto+"_name"];
			}
			//jezeli zdobyl punkta
			//jezeli zdobyl wygral
			//jezeli punkt zdobyl, ale to nie koniec gry
			if(kto!="-1"){
				// Reaching SCORE exactly while the match is not over shows the winner at once.
				if(ile==SCORE&&!(bool)wynik["koniecGry"]){
					timeout.gameObject.SetActive(true);
					timeout.GetChild(0).gameObject.SetActive(false);
					Text wygral = timeout.GetChild(1).GetComponent<Text>();
					wygral.text = ((string)wynik["dlaKogoPkt"])+" HAS WON THE MATCH";
					wygral.color = Color.red;
					StartCoroutine("wrocDoMenu");
				}else if((bool)wynik["koniecGry"]){//co jezeli remis
					// At time end the winner is the highest "<nick>_name" score, the first one
					// found on a tie. Removing the last 5 characters strips "_name", so "abc_name"
					// gives "abc". Only the winner's client counts a win.
					foreach (object key in wynik.Keys){
						if(key.ToString().Contains("_name")){
							wyniki.Add((string)key);
							wynikiInt.Add((int)wynik[key.ToString()]);
						}
					}
					int najwiecejPkt = wynikiInt.Max();
					int indexZwyciezcy = wynikiInt.FindIndex(x => x == najwiecejPkt);
					timeout.gameObject.SetActive(true);
					timeout.GetChild(0).gameObject.SetActive(false);
					Text wygral = timeout.GetChild(1).GetComponent<Text>();
					string kluczZwyciezcy = wyniki[indexZwyciezcy];
					wygral.text = kluczZwyciezcy.Remove((kluczZwyciezcy.Length-5))+" HAS WON THE MATCH";
					wygral.color = Color.red;
					if(kluczZwyciezcy==PhotonNetwork.playerName+"_name"){
						PlayerPrefs.SetInt("won",(PlayerPrefs.GetInt("won")+1));
					}
					StartCoroutine("wrocDoMenu");
					return;
				}

				//info o zdobytym punkcie
				Text name = plusOne.transform.GetChild(1).GetComponent<Text>();	
				Text wygralKto = plusOne.transform.GetChild(2).GetComponent<Text>();	
				wygralKto.text = "PLAYER:";
				name.text = kto;
				name.color = Color.red;
				plusOne.SetActive(true);

				StartCoroutine("wylaczInfo");
			}else if(TIME<=1f){
				//---NIKT NIE WYGRAL ALE CZAS SIE SKONCZYL---
				Text remis = timeout.GetChild(1).GetComponent<Text>();
				remis.text = "THERE IS NO WINNER";
				remis.color = Color.yellow;
				timeout.GetChild(2).gameObject.SetActive(false);
				timeout.SetParent(canvas);
				timeout.gameObject.SetActive(true);
				StartCoroutine("wrocDoMenu");
			}
			//jesli nikt nie wygral a czas sie skonczyl, to remis!

		}else{
			// Team modes.
			int red = (int)wynik["red"];
			int blue = (int)wynik["blue"];

			// A team reaching SCORE ends the match, and a win is counted on clients whose team it
			// is.
			if(red==SCORE&&!(bool)wynik["koniecGry"]){
				timeout.gameObject.SetActive(true);
				timeout.GetChild(0).gameObject.SetActive(false);
				Text wygral = timeout.GetChild(1).GetComponent<Text>();
				wygral.text = "RED TEAM HAS WON THE MATCH";
				wygral.color = Color.red;
				if(rodzajFlagi == 0){
					PlayerPrefs.SetInt("won",(PlayerPrefs.GetInt("won")+1));
				}
			
				StartCoroutine("wrocDoMenu");
			}else if(blue==SCORE&&!(bool)wynik["koniecGry"]){
				timeout.gameObject.SetActive(true);
				timeout.GetChild(0).gameObject.SetActive(false);
				Text wygral = timeout.GetChild(1).GetComponent<Text>();
				wygral.text = "BLUE TEAM HAS WON THE MATCH";
				wygral.color = Color.blue;
				if(rodzajFlagi == 1){
					PlayerPrefs.SetInt("won",(PlayerPrefs.GetInt("won")+1));
				}
			
				StartCoroutine("wrocDoMenu");
			}else if(!(bool)wynik["koniecGry"]){
				// While the match runs, "dlaKogoPkt" picks the banner: 0 red, 1 blue; -1 shows
				// nothing, but the banner timer still starts.
				int czyjaFlaga = (int)wynik["dlaKogoPkt"];
				//global - kto zdobyl punkt - post if'y na to
				if(czyjaFlaga==0){
					Text name = plusOne.transform.GetChild(1).GetComponent<Text>();
					name.text = "RED";
					name.color = Color.red;
					plusOne.SetActive(true);
				}else if(czyjaFlaga==1){
					Text name = plusOne.transform.GetChild(1).GetComponent<Text>();
					name.text = "BLUE";
					name.color = Color.blue;
					plusOne.SetActive(true);
				}

				StartCoroutine("wylaczInfo");

			}else{
				// Time is over: the higher team score wins, and equal scores show no winner with
				// the third child of timeout hidden.
				UIGry.SetActive(false);
			

				if(red>blue){

					Text wygral = timeout.GetChild(1).GetComponent<Text>();
					wygral.text = "RED TEAM HAS WON THE MATCH";
					wygral.color = Color.red;

					if(rodzajFlagi == 0){
						PlayerPrefs.SetInt("won",(PlayerPrefs.GetInt("won")+1));
					}

				}else if(blue>red){

					Text wygral = timeout.GetChild(1).GetComponent<Text>();
					wygral.text = "BLUE TEAM HAS WON THE MATCH";
					wygral.color = Color.blue;

					if(rodzajFlagi == 1){
						PlayerPrefs.SetInt("won",(PlayerPrefs.GetInt("won")+1));
					}
					 
				}else{

					Text remis = timeout.GetChild(1).GetComponent<Text>();
					remis.text = "THERE IS NO WINNER";
					remis.color = Color.yellow;
					timeout.GetChild(2).gameObject.SetActive(false);

				}
				timeout.SetParent(canvas);
				timeout.gameObject.SetActive(true);
				StartCoroutine("wrocDoMenu");
			}
		}
	}

	IEnumerator wylaczInfo() {
		// Waits about four seconds of frame time, then hides the banner and clears its texts.
		float liczyDoKonca = 4;
		while (liczyDoKonca>=0) {
			liczyDoKonca -= Time.deltaTime;
			yield return null;
		}
		plusOne.SetActive(false);
		Text name = plusOne.transform.GetChild(1).GetComponent<Text>();	
		Text wygralKto = plusOne.transform.GetChild(2).GetComponent<Text>();
		wygralKto.text = string.Empty;
		name.text = string.Empty;
	}

	IEnumerator wrocDoMenu() {
		// Gives players five seconds to read the result before leaving for the stats scene.
		wracaDoMenu = true;
		yield return new WaitForSeconds(5f);
		PhotonNetwork.LeaveRoom();
		PhotonNetwork.Disconnect();
		SceneManager.LoadScene("stats");
	}
}

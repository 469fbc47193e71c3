using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Odpowiedzialny za przypisanie obiektowi do którego wszedł skrypt Car Setup, włącza odpowiednie komponenty oraz skrypty  w aucie
/// </summary>
public class carTrigger : MonoBehaviour {
	private carSetup cs;
	[HideInInspector]
	public Collider col;
	//przypisywanie obecnej serwerowej instancji obiektu
	public PhotonView pv;
	//czy w samochodzie
	bool inObj;
	//animator i kontroler ruchu robota
	public Animator mojAnimator;
	public CharacterController chCtrl;
	//obiekt przekazywany skryptom strzelania
	public Transform robot;
	public GameObject[] robotParts;
	public SphereCollider sc;
	strzelanieZrobota_multi s;
	mainCharacterCtrlMulti m;
	//pasek HP przypisany obiektowi
	public Transform pasekHP;
	public List<Collider> allColl = new List<Collider>();
	/// <summary>
	/// The health bar's x scale is hpValue/100, so 100 minus one type-1 hit gives 90 and a scale of
	/// 0.9.
	/// </summary>
	public int hpValue = 100;

	/// <summary>
	/// Przypisywany jest skrypt Car Setup do obiektu gracza, gdy wchodzi w kolider billboardu
	/// </summary>
	/// <param name="coll">referencja gracza, Collider</param>
	void OnTriggerEnter(Collider coll){
		// allColl holds players standing in the trigger, so their enter button can be hidden
		// later.
		if(coll.tag == "Player"){
			allColl.Add(coll);
			col = coll;
			// cs points at the player who entered most recently.
			cs = coll.GetComponent<carSetup>();
			cs.pvOfCar = GetComponent<PhotonView>();
			cs.mchcm.carIn.SetActive(true);
		}
	}
	/// <summary>
	/// W przypadku gdy gracz wychodzi z kolidera deaktywowany jest obiekt odpowiedzialny za wyświetlanie guzika do wchodzenia/wychodzenia z samochodów
	/// </summary>
	/// <param name="coll"></param>
	void OnTriggerExit(Collider coll){
		if(coll.tag == "Player"){
			// Find returns null when the collider is absent, and removing null leaves the list
			// unchanged.
			allColl.Remove(allColl.Find(x => x == coll));
			cs = coll.GetComponent<carSetup>();
			cs.mchcm.carIn.SetActive(false);
		}
	}
	/// <summary>
	/// RPC odpowiedzialny za uszkodzenia przypisane obiektom, gra traktuje je inaczej ze względu na różnego rodzaju pojazdy
	/// </summary>
	/// <param name="type">Typ obrażeń</param>
	[PunRPC]
	void hpMaszyna(byte type){
		// A machine already at 0 HP is broken; a later hit (e.g. during a robot's last 15 s) changes nothing.
		if(this.hpValue <= 0){
			return;
		}
		// type 0 costs 1 HP and type 1 costs 10. Any other value changes nothing, but the bar is
		// still rescaled.
		switch(type){
		case 0:
			hpValue -= 1;
			break;
		case 1:
			hpValue -= 10;
			break;
		}
		pasekHP.localScale = new Vector3(hpValue/100f,1,1);
		//Jeżeli wynosi mniej niż lub 0
		if(this.hpValue <= 0){
			//usuwane są komponenty potrzebne do użytkowania,
			Destroy(sc);
			Destroy(chCtrl);
			if(GetComponent<Rigidbody>()!= null){
				Destroy(GetComponent<Rigidbody>());
			}
			//usuwanie MeshCollidera pojazdu (poza robotem)
			if(transform.tag != "robot"){
				if(GetComponent<MeshCollider>()!= null){
					Destroy(GetComponent<MeshCollider>());
				}else if(transform.GetChild(0).GetChild(1).GetComponent<MeshCollider>()!=null){
					Destroy(transform.GetChild(0).GetChild(1).GetComponent<MeshCollider>());
				}

			}
			
			//wyrzuc gracza z pojazdu, jeżeli pojazd należy do lokalnego gracza
			if(sc && !sc.enabled && pv.owner == PhotonNetwork.player){
				// The driver is taken to be the last child, because allowIn parents the character
				// under the vehicle. getInToCar toggles it out, since its inCar is true.
				Transform wyrzuc_gracza = transform.GetChild(transform.childCount - 1);
				wyrzuc_gracza.GetComponent<carSetup>().getInToCar();
				wyrzuc_gracza.GetComponent<mainCharacterCtrlMulti>().carIn.SetActive(false);
			}
			//wyłącz guziki dla graczy
			for(int i = 0; i < allColl.Count; i++){
				// Every player still inside the trigger loses the enter button.
				allColl[i].GetComponent<carSetup>().mchcm.carIn.SetActive(false);
			}
			//części robota dostają Rigidbody i są odrzucane
			foreach(GameObject go in robotParts){
				// Untagged parts no longer match the tag checks used by robot targeting.
				go.transform.tag = "Untagged";
				// Each axis of the push is random in -100..100.
				go.AddComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-100f,100f),Random.Range(-100f,100f),Random.Range(-100f,100f)));
				go.AddComponent<zniszcz>().czasDoZniszczenia = 15f;
			}
			//robot znika później niż pozostałe pojazdy
			if(transform.tag == "robot"){
				// A robot stays for 15 s, while other vehicles are removed after 0.5 s.
				gameObject.AddComponent<zniszcz>().czasDoZniszczenia = 15f;
				GetComponent<zniszcz>().multi = true;
			}else{
				gameObject.AddComponent<zniszcz>().czasDoZniszczenia = 0.5f;
				GetComponent<zniszcz>().multi = true;
			}
			Instantiate(Resources.Load("effectExplosion") as GameObject,transform.position,Quaternion.identity);
		}
	}
	/// <summary>
	/// Funkcja odpowiedzialna za wchodzenie/wychodzenie graczem i jego postacią co wiąże się z wyłączeniem komponentów takich jak Collider
	/// </summary>
	/// <param name="allow">Czy jest to wejście, czy wyjście z pojazdu</param>
	/// <param name="idOfCharacter">ID, którego używa Photon do przypisania żądań RPC</param>
	[PunRPC]
	private void allowIn(bool allow, int idOfCharacter){
		// m is kept so OnJoinedRoom can re-parent the rider.
		m = PhotonView.Find(idOfCharacter).transform.GetComponent<mainCharacterCtrlMulti>();
		//gracz wchodzi do pojazdu
		if(allow == false){
			// inObj keeps the tankCtrl and robotCtrl loops alive; setting it false ends them on
			// their next frame.
			inObj = true;
			//wyłączenie collidera postaci
			if(m._rBody){
				if(cs){
					cs.mchcm.carIn.SetActive(true);
				}
				m._rBody.enabled = false;
			}else{
				m.GetComponent<BoxCollider>().enabled = false;
			}
			//ustawiane dziecko gracza
			m.transform.SetParent(transform);
			//wyłączenie paska energii i modelu postaci
			m.pasekEnergii.SetActive(false);
			m.ren.gameObject.SetActive(false);
			if(transform.GetComponent<airplaneCtrl>()){
				airplaneCtrl a = transform.GetComponent<airplaneCtrl>();
				//włączenie animacji śmigła
				if(a.smiglo){
					// Child index 2 must hold the propeller animator.
					transform.GetChild(2).GetComponent<Animator>().enabled = true;
				}
			}
		}else{
			inObj = false;
			col = null;
			//jeżeli gracz wychodzi, to wszystkie wyżej wspomniane czynności są odwracane
			m.transform.SetParent(null);
			// Only yaw is kept, so the character stands upright after riding a tilted vehicle.
			m.transform.eulerAngles = new Vector3(0,m.transform.eulerAngles.y,0);
			m.pasekEnergii.SetActive(true);
			m.ren.gameObject.SetActive(true);
			if(m._rBody){
				m._rBody.enabled = true;
			}else{
				m.GetComponent<BoxCollider>().enabled = true;
			}
			//śmigło zostaje ponownie wyłączone
			if(transform.GetComponent<airplaneCtrl>()){
				airplaneCtrl a = transform.GetComponent<airplaneCtrl>();
				if(a.smiglo){
					transform.GetChild(2).GetComponent<Animator>().enabled = false;
				}
			}
		}
		//przy wejściu SphereCollider pojazdu zostaje wyłączony, po wyjściu znów zostanie włączony
		transform.GetComponent<SphereCollider>().enabled = allow;
		//wyłączenie guzika wejścia dla graczy w koliderze
		for(int i = 0; i < allColl.Count; i++){
			//jeżeli pojazd nie należy do lokalnego gracza
			if(pv.owner != PhotonNetwork.player){
				// The owner keeps the button, because it is also the leave button.
				allColl[i].GetComponent<carSetup>().mchcm.carIn.SetActive(false);
			}
		}
		//czyszczenie listy
		allColl.Clear();
	}
	/// <summary>
	/// Po dołączeniu do pokoju gracz siedzący w pojeździe zostaje ponownie do niego przypięty
	/// </summary>
	void OnJoinedRoom(){
		// m stays null until allowIn has run on this client.
		if(m != null){
			m.transform.SetParent(transform);
			//wyłączenie paska energii i modelu postaci
			m.pasekEnergii.SetActive(false);
			m.ren.gameObject.SetActive(false);
		}
	}
		

	/// <summary>
	/// czołgowa kontrola komend dla celownika
	/// </summary>
	/// <returns>The ctrl.</returns>
	IEnumerator tankCtrl(){
		while(inObj){
			//tylko właściciel pojazdu steruje celownikiem
			if(pv.isMine){
				// OverlapBox takes half extents, so the box is 0.2 wide, 100 tall and 80 deep. It
				// spans 20 to 100 units ahead.
				Collider[] hits = Physics.OverlapBox(transform.position + transform.forward*60f,new Vector3(0.1f,50f,40f), transform.rotation);
				for(int i = 0; i < hits.Length; i++) {
					//cel jak dla robota: widoczny gracz albo maszyna; lufa czołgu i celownik idą za nim
					if((hits[i].tag == "Player" && hits[i].GetComponent<mainCharacterCtrlMulti>().ren.isVisible) || hits[i].tag == "maszyna" || hits[i].tag == "car_Col" || hits[i].tag == "airplane" || hits[i].tag == "tank_Col"){
						s = cs.mchcm.strzelanieZczolgu.GetComponent<strzelanieZrobota_multi>();
						s.setTargetTank(true,hits[i].transform);
						cs.mchcm.celownik.position = Camera.main.WorldToScreenPoint(hits[i].transform.position);
						break;
					}
					//kasowanie przypisanego celu
					if(s){
						s.setTargetTank(false,null);
						s = null;
					}
					cs.mchcm.celownik.localPosition = new Vector3(0,100);
				}
			}
			yield return null;
		}
	}
	/// <summary>
	/// robocza kontrola komend dla celownika zrobota
	/// </summary>
	/// <returns>The ctrl.</returns>
	IEnumerator robotCtrl(){
		while(inObj){
			//tylko właściciel pojazdu steruje robotem
			if(pv.isMine){
				//odczyt wejścia i poruszanie robotem wraz z animacją biegu
				Vector3 movement = new Vector3(CnControls.CnInputManager.GetAxis ("Horizontal"),CnControls.CnInputManager.GetAxis ("Vertical"),0f);
				// A squared threshold of 0.001 ignores stick input below a magnitude of about
				// 0.03.
				if(movement.sqrMagnitude > 0.001f){
					mojAnimator.playbackTime = 1;
					if(!mojAnimator.GetBool("biegnie")){
						mojAnimator.SetBool("biegnie",true);
					}
					// SimpleMove takes speed per second and applies gravity itself, so the stick
					// is scaled to at most 10 units per second.
					chCtrl.SimpleMove(transform.TransformDirection(movement.x,0,movement.y) * 10);
				}else{
					mojAnimator.playbackTime = 0;
					if(mojAnimator.GetBool("biegnie")){
						mojAnimator.SetBool("biegnie",false);
					}
				}
				// The robot's box is 8 wide, with the same height and depth as the tank's.
				Collider[] hits = Physics.OverlapBox(transform.position + transform.forward*60f,new Vector3(4,50f,40f), transform.rotation);
				//szukanie celu przed robotem
				for(int i = 0; i < hits.Length; i++) {
					//collider otagowany jako gracz
					if(hits[i].tag == "Player"){
						//Get reference to player character
						mainCharacterCtrlMulti mcc = hits[i].GetComponent<mainCharacterCtrlMulti>();
						//jeżeli gracz jest widoczny
						if(mcc.ren.isVisible){
							s = cs.mchcm.strzelanieZrobota.GetComponent<strzelanieZrobota_multi>();
							s.setTarget(true,hits[i].transform);
							// WorldToScreenPoint returns pixels, so the crosshair uses position
							// here rather than localPosition.
							cs.mchcm.celownik.position = Camera.main.WorldToScreenPoint(hits[i].transform.position);
							// break keeps the first matching collider as the target.
							break;
						}
					}else if(hits[i].tag == "maszyna" || hits[i].tag == "car_Col" || hits[i].tag == "airplane" || hits[i].tag == "tank_Col"){
						s = cs.mchcm.strzelanieZrobota.GetComponent<strzelanieZrobota_multi>();
						s.setTarget(true,hits[i].transform);
						cs.mchcm.celownik.position = Camera.main.WorldToScreenPoint(hits[i].transform.position);
						break;
					}
					if(s){
						//kasowanie przypisanego celu
						s.setTarget(false,null);
						s = null;
					}
					cs.mchcm.celownik.localPosition = Vector3.zero;
				}
			}
			yield return null;
		}
	}
}

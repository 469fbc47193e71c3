using UnityEngine;
using Photon;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Examples.Scenes.TouchpadCamera;
/// <summary>
/// Car setup.
/// Przy wejściu do samochodów wyłącza odpowiednie skrypty, a przy wyjściu je włącza.
/// Jest to skrypt, którego działanie uwzględnia multiplayer.
/// Set up odpowiednie interfejsy i współrzędnie adekwatnie do tego czym się gramy (patrz Tag samochodu).
/// Robi jeszcze wiele innych rzeczy związanych z pojazdami.
/// </summary>
public class carSetup : PunBehaviour {
	//referencja do gracza, aby móc na nim uruchamiać/wyłączać skrypty
	public mainCharacterCtrlMulti mchcm;
	[HideInInspector]
	//referencja do photona samochodu, jeżeli któremuś z graczy uda się wejść do samochodu, to serwer automatycznie odda mu pvOfCar (czyli wszystkie prawa należące do pvOfCar zostają przełożone na twojego gracza)
	public PhotonView pvOfCar;
	//tablica czujników wejsciowych dotyczących przycisków odpowiedzialnych za auto
	public Transform[] accel;
	//tablica czujników wejsciowych dotyczących przycisków odpowiedzialnych za latadło
	public Transform[] airplaneCtrl;
	//ID photona postaci gracza
	int idOfCharacter;
	//referencja do samochodu i wiele innych
	VehicleCamera vc;
	smoothFollow2 sf;
	carTrigger ct;
	VehicleControl vCtrl;
	airplaneCtrl airplaneCtrlScript;
	bool inCar;
	// tablica wartości trigerów
	public EventTrigger[] eventTriggers = new EventTrigger[4];
	//wejście/wyjście z pojazdu, w razie potrzeby najpierw przejmowana jest własność pojazdu
	public void getInToCar(){
		// Ownership of the vehicle view is requested so the local player can drive it. gettingIn
		// runs right after the request in both branches; it does not wait for the transfer to
		// finish.
		if(pvOfCar.owner == PhotonNetwork.player){
			gettingIn();
		}else{
			pvOfCar.TransferOwnership(PhotonNetwork.player);
			gettingIn();
		}
	}
	// W zalezności od tagu samochodu (lub jego dziecka) obsługiwane są odpowiednie pojazdy z odpowiednim interfejsem
	void gettingIn(){
		// inCar is flipped once at the end of every call, so the same button alternately enters
		// and leaves. The leaving branch relies on ct, vc and sf as they were set by the entering
		// call.
		if(!inCar){
		//pobierana jest wartosc ID gracza, po czym RPC "allowIn" jest przekazywany do wszystkich graczy
		idOfCharacter = mchcm.photonView.viewID;
		// false means entering and true means leaving. AllBuffered keeps the call so players who
		// join later replay who sits in which vehicle.
		pvOfCar.RPC("allowIn",PhotonTargets.AllBuffered,false,idOfCharacter);
		// ct is kept for the leaving branch, which must take the same tag path that was used on
		// entry.
		ct = pvOfCar.GetComponent<carTrigger>();
		//ustawianie textu przycisku w przypadku gdy gracz pragnie wyjść z obecnego pojazdu
		mchcm.carIn.transform.GetChild(0).GetComponent<Text>().text = "OUT";
		// This constraint is switched off for every vehicle type and switched back on when
		// leaving.
		mchcm.cam.transform.parent.GetComponent<RotationConstraint>().enabled = false;
		// Only the tags car, robot, tank and airplane get their own UI and camera. Any other tag
		// runs just the common steps above.
		if(ct.tag == "car"){
			//wyłączenie obracania kamery postaci
			mchcm.cam.transform.parent.GetComponent<RotateCamera>().enabled = false;
			//wyłączenie interfejsu obsługi postaci
			mchcm.UIGry.SetActive(false);
			//włączenie interfejsu obsługi pojazdu
			mchcm.carCtrl.SetActive(true);

			//włączenie skryptu odpowiedzialnego za podążanie za pojazdem, ruchy i kąt kamery oraz ustawienie "targetu" kamery jako samochodu
			vc = mchcm.cam.transform.GetChild(0).GetComponent<VehicleCamera>();
			vc.target = pvOfCar.transform;
			// vc must be set before settingCarCtrl, because the button listeners read vc when a
			// button is pressed.
			vc.enabled = true;
			//pobranie skryptu odpowiedzialnego za fizyke, napęd samochodu
			vCtrl = pvOfCar.transform.GetComponent<VehicleControl>();
			//ustawienie interfejsu odpowiedzialnego za obsługe samochodu
			settingCarCtrl();
		}else if(ct.tag == "robot"){
			//wyłączanie obiektów służących obsłudze postaci
			foreach(GameObject go in mchcm.robotObjsToDisable){
				go.SetActive(false);
			}
			//włączenie interfejsu strzelania z robota i przypisanie mu robota
			mchcm.strzelanieZrobota.SetActive(true);
			mchcm.strzelanieZrobota.transform.GetComponent<strzelanieZrobota_multi>().robot = ct.robot;
			//włączenie kontrolera postaci robota, jeżeli robot ma SphereCollider
			if(ct.sc){
				// The controller is enabled only when sc is set, but it is disabled on leaving
				// either way.
				ct.chCtrl.enabled = true;
			}

			// The coroutine runs on the vehicle and ends once allowIn sets inObj back to false.
			ct.StartCoroutine("robotCtrl");

			//włączenie skryptu odpowiedzialnego za podążanie za pojazdem, kąt kamery, dystans od celu, ustawienie celu
			sf = mchcm.cam.transform.GetChild(0).GetComponent<smoothFollow2>();
			// Robots and planes follow their first child rather than the vehicle root.
			sf.target = pvOfCar.transform.GetChild(0);
			sf.enabled = true;
		}else if(ct.tag == "tank"){
			//wyłączanie skryptow
			foreach(GameObject go in mchcm.robotObjsToDisable){
				go.SetActive(false);
			}
			mchcm.cam.transform.parent.GetComponent<RotateCamera>().enabled = false;
			//włączenie interfejsu sterującego pojazdem
			mchcm.carCtrl.SetActive(true);
			//włączenie interfejsu celowania czołgiem
			mchcm.strzelanieZczolgu.SetActive(true);
			//przypisanie czołgu do skryptu strzelania
			mchcm.strzelanieZczolgu.transform.GetComponent<strzelanieZrobota_multi>().robot = ct.robot;
			//wyłączenie interfejsu postaci
			mchcm.joystick.SetActive(false);
			mchcm.touchpad.SetActive(false);
			//włączenie skryptów odpowiedzialnych za kamerę
			vc = mchcm.cam.transform.GetChild(0).GetComponent<VehicleCamera>();
			vc.target = pvOfCar.transform;
			// The tank camera sits 20 back and 10 up.
			vc.distance = 20;
			vc.height = 10;
			vc.enabled = true;
			//ustawienie interfejsu obsługi samochodu
			vCtrl = pvOfCar.transform.GetComponent<VehicleControl>();
			// The tank reuses the car button wiring, so accel must be set up for tanks too.
			settingCarCtrl();

			//włączenie skryptu odpowiedzialnego za celowanie czołgiem
			ct.StartCoroutine("tankCtrl");
		}else if(ct.tag == "airplane"){
			foreach(GameObject go in mchcm.robotObjsToDisable){
				go.SetActive(false);
			}
			//włączenie skryptu sterowania samolotem
			ct.transform.GetComponent<airplaneCtrl>().StopCoroutine("disableWhenHitGround");
			ct.transform.GetComponent<airplaneCtrl>().enabled = true;
			//ustawienie kamery podążającej za samolotem
			sf = mchcm.cam.transform.GetChild(0).GetComponent<smoothFollow2>();
			sf.target = pvOfCar.transform.GetChild(0);
			sf.enabled = true;
			//wyłączenie interfejsu postaci
			mchcm.joystick.SetActive(false);
			mchcm.touchpad.SetActive(false);
			//pobierana jest obsługa interfejsu sterującego
			airplaneCtrlScript = ct.transform.GetComponent<airplaneCtrl>();
			//samolot f16 ma dwa stanowiska strzeleckie
			if(airplaneCtrlScript.f16){
				//przypisanie samolotu obu stanowiskom strzeleckim i włączenie ich interfejsu
				mchcm.airplaneCtrls.transform.GetChild(4).GetChild(0).transform.GetComponent<strzelanieZrobota_multi>().robot = ct.robot;
				mchcm.airplaneCtrls.transform.GetChild(4).GetChild(1).transform.GetComponent<strzelanieZrobota_multi>().robot = ct.robot;
				// Child indices of airplaneCtrls (3 and 4) and of the player (3) follow the
				// hierarchy order. Reordering those children sends robot references to the wrong
				// objects.
				mchcm.airplaneCtrls.transform.GetChild(4).gameObject.SetActive(true);
				//wyłączenie czwartego dziecka gracza
				mchcm.transform.GetChild(3).gameObject.SetActive(false);
				//włączenie interfejsu pojazdu samolotu
				mchcm.airplaneCtrls.SetActive(true);

			}else{
				//inny samolot: wyłączony interfejs f16, przypisanie samolotu pojedynczemu stanowisku strzeleckiemu, włączenie czwartego dziecka gracza i interfejsu samolotu
				mchcm.airplaneCtrls.transform.GetChild(4).gameObject.SetActive(false);
				// A plane without f16 has a single gun station at child 3.
				mchcm.airplaneCtrls.transform.GetChild(3).transform.GetComponent<strzelanieZrobota_multi>().robot = ct.robot;
				mchcm.transform.GetChild(3).gameObject.SetActive(true);
				mchcm.airplaneCtrls.SetActive(true);
			}
			//ustawienie interfejsu obsługi samolotu
			settingAirCtrl();
		}
	}else{
		//gracz wychodzi z pojazdu, informuje o tym wszystkich graczy przez RPC
		idOfCharacter = mchcm.photonView.viewID;
		pvOfCar.RPC("allowIn",PhotonTargets.AllBuffered,true,idOfCharacter);
		//wyłączenie interfejsu obsługi samochodu
		mchcm.carCtrl.SetActive(false);
		//włączenie interfejsu obsługi postaci
		mchcm.UIGry.SetActive(true);
		//ustawienie kamery na pozycje normalną
		mchcm.cam.transform.GetChild(0).localPosition = new Vector3(0,0.38f,-1.79f);
		// Together with the fixed offset (0, 0.38, -1.79), this puts the camera child back in its
		// on-foot pose after a vehicle camera has moved it.
		mchcm.cam.transform.GetChild(0).localRotation = Quaternion.identity;
		mchcm.cam.transform.parent.GetComponent<RotationConstraint>().enabled = true;
		mchcm.cam.transform.parent.GetComponent<RotateCamera>().enabled = true;
		// These branches undo the matching entry branch, using the vc or sf set when entering.
		if(ct.tag == "car"){
			//wyłączanie skryptu podążania za samochodem
			vc.enabled = false;
		}else if(ct.tag == "robot"){
			//włączenie skryptów i interfejsu postaci
			foreach(GameObject go in mchcm.robotObjsToDisable){
				go.SetActive(true);
			}
			//ustawianie celownika w pozycji domyślnej
			mchcm.celownik.localPosition = Vector3.zero;
			//wyłączenie interfejsu strzelania zrobotem
			mchcm.strzelanieZrobota.SetActive(false);
			//wyłączenie kontrolera postaci robota
			ct.chCtrl.enabled = false;
			//wyłączenie skryptu kamery podążającej za robotem
			sf.enabled = false;
		}else if(ct.tag == "tank"){
			//włączenie skryptów i interfejsu postaci
			foreach(GameObject go in mchcm.robotObjsToDisable){
				go.SetActive(true);
			}
			//wyłączenie skryptu podążania za samochodem
			vc.enabled = false;
			//ustawianie celownika w pozycji domyślnej
			mchcm.celownik.localPosition = Vector3.zero;
			//wyłączenie interfejsu celowania i włączenie interfejsu sterującego postacią
			mchcm.strzelanieZczolgu.SetActive(false);
			mchcm.joystick.SetActive(true);
			mchcm.touchpad.SetActive(true);
		}else if(ct.tag == "airplane"){
			//włączenie skryptów i interfejsu postaci
			foreach(GameObject go in mchcm.robotObjsToDisable){
				go.SetActive(true);
			}
			//wyłączenie skryptu kamery
			sf.enabled = false;
			//włączenie interfejsu sterującego postacią
			mchcm.joystick.SetActive(true);
			mchcm.touchpad.SetActive(true);
			//wyłączenie interfejsu sterowania samolotem
			mchcm.airplaneCtrls.SetActive(false);
			//wyłączenie samolotu gdy uderzy w ziemię
			ct.transform.GetComponent<airplaneCtrl>().StartCoroutine("disableWhenHitGround");
		}
		//textu przycisku
		mchcm.carIn.transform.GetChild(0).GetComponent<Text>().text = "IN";
	}
	//bool State
	inCar = !inCar;
}

//Metoda SettingCarCtrl
//przypisywanie buttonów obsługi samochodu do wartości w zakresie (-1,1)
void settingCarCtrl(){
	//pobranie triggerów przycisków i wyczyszczenie ich zdarzeń
	for(int i = 0; i < accel.Length; i++){
		// eventTriggers has 4 slots shared by car and plane buttons. accel needs exactly 4 entries
		// in this order: forward, back, steer +1, steer -1.
		eventTriggers[i] = accel[i].GetComponent<EventTrigger>();
		// Listeners are cleared first so repeated rides don't stack handlers from an earlier
		// vehicle.
		eventTriggers[i].triggers.Clear();
	}
    // Press sends the value and release sends 0, so letting go stops that input. Button 1 sends -1
    // to CarAccelBack.
    setupEvents(EventTriggerType.PointerDown,1f,0);
    setupEvents(EventTriggerType.PointerUp,0f,0);
    setupEvents(EventTriggerType.PointerDown,-1f,1);
    setupEvents(EventTriggerType.PointerUp,0f,1);
    setupEvents(EventTriggerType.PointerDown,1f,2);
    setupEvents(EventTriggerType.PointerUp,0f,2);
    setupEvents(EventTriggerType.PointerDown,-1f,3);
    setupEvents(EventTriggerType.PointerUp,0f,3);
}
//przypisywanie wartości do funkcji CarAccelForward, CarAccelBack, CarSteer
void setupEvents(EventTriggerType ett, float value, int triggerChild){
	EventTrigger.Entry entry = new EventTrigger.Entry();
    entry.eventID = ett;
    entry.callback.AddListener( (eventData) => {
		// Each listener captures its own triggerChild and value. Cases 2 and 3 both steer and
		// differ only by the sign of the value.
		switch(triggerChild){
		case 0:
			vc.CarAccelForward(value);
			break;
		case 1:
			vc.CarAccelBack(value);
			break;
		case 2:
			vc.CarSteer(value);
			break;
		case 3:
			vc.CarSteer(value);
			break;
		}
	});
    eventTriggers[triggerChild].triggers.Add(entry);
}




//Metoda SettingAirplaneCtrl
//przypisywanie buttonów obsługi latadła do wartości w zakresie (-1,1)
void settingAirCtrl(){
	// Only the first 3 airplaneCtrl entries get listeners: throttle, steer +1, steer -1.
	for(int i = 0; i < airplaneCtrl.Length; i++){
		eventTriggers[i] = airplaneCtrl[i].GetComponent<EventTrigger>();
		eventTriggers[i].triggers.Clear();
	}
    setupEventsForAirplane(EventTriggerType.PointerDown,1f,0);
    setupEventsForAirplane(EventTriggerType.PointerUp,0f,0);
    setupEventsForAirplane(EventTriggerType.PointerDown,1f,1);
    setupEventsForAirplane(EventTriggerType.PointerUp,0f,1);
    setupEventsForAirplane(EventTriggerType.PointerDown,-1f,2);
    setupEventsForAirplane(EventTriggerType.PointerUp,0f,2);
}
//przypisywanie wartości do funkcji airplaneAccerFd, ktora okresla predkosc samolotu, oraz airplaneSteer, ktora sluzy do sterowania latadłem
void setupEventsForAirplane(EventTriggerType ett, float value, int triggerChild){
	EventTrigger.Entry entry = new EventTrigger.Entry();
    entry.eventID = ett;
    entry.callback.AddListener( (eventData) => {
		switch(triggerChild){
		case 0:
			airplaneCtrlScript.airplaneAccerFd(value);
			break;
		case 1:
			airplaneCtrlScript.airplaneSteer(value);
			break;
		case 2:
			airplaneCtrlScript.airplaneSteer(value);
			break;
		}
	});
    eventTriggers[triggerChild].triggers.Add(entry);
}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Flies a plane while enabled. carSetup enables it for the pilot and wires the on-screen
/// buttons: airplaneAccerFd gets 1 while the throttle is held and 0 on release, airplaneSteer
/// gets 1 or -1 while a steering button is held and 0 on release.
/// </summary>
public class airplaneCtrl : MonoBehaviour {

	[Tooltip("Samolot ma śmigło (animator w dziecku 2).")]public bool smiglo;
	[Tooltip("Samolot f16 ma dwa stanowiska strzeleckie.")]public bool f16;

	float gaz;
	float skret;
	float predkosc = 20f;
	float szybkoscObrotu = 45f;

	void Update () {
		// Always flies forward; with the throttle it goes twice as fast and climbs.
		transform.Translate (Vector3.forward * predkosc * (1 + gaz) * Time.deltaTime);
		transform.Translate (Vector3.up * 5f * gaz * Time.deltaTime, Space.World);
		transform.RotateAround (transform.position, Vector3.up, skret * szybkoscObrotu * Time.deltaTime);
	}

	public void airplaneAccerFd(float value){
		gaz = value;
	}

	public void airplaneSteer(float value){
		skret = value;
	}

	/// <summary>
	/// Started by name when the pilot leaves: the plane glides down and the script switches itself
	/// off once there is ground just below it. carSetup stops it when a pilot boards again.
	/// </summary>
	IEnumerator disableWhenHitGround(){
		gaz = 0;
		skret = 0;
		RaycastHit hit;
		while (!Physics.Raycast (transform.position, Vector3.down, out hit, 1.5f)) {
			transform.Translate (Vector3.down * 10f * Time.deltaTime, Space.World);
			yield return null;
		}
		enabled = false;
	}
}

/*
 * Spawns networked projectiles and muzzle flashes at barrel transforms under robot. Each weapon
 * has a coroutine that starts itself again after each pass until przestanStrzelac stops all of
 * them. Barrels are found by child index, and the setTarget methods aim them or reset them.
 * canShoot and a 2 s Invoke give the bomb its cooldown.
 */
using UnityEngine;
using System.Collections;
using Photon;


public class strzelanieZrobota_multi : Photon.PunBehaviour {

	public Transform robot;
	bool canShoot = true;

	public void strzelajZbroni(){
		StartCoroutine ("shooting");
	}

	IEnumerator shooting(){
	
		
		// Fires one shot per child of robot, where each child's first child is the barrel; with 3
		// children a pass takes 0.15 s.
		for(int i = 0; i<robot.childCount; i++){

			Transform  lufka = robot.GetChild(i).GetChild(0);
			PhotonNetwork.Instantiate ("naboj", lufka.position, lufka.rotation, 0);
			PhotonNetwork.Instantiate ("FxMachinecunMuzzleFlash", lufka.position, lufka.rotation, 0);

			yield return new WaitForSeconds (.05f);
		}

		// Starting a fresh run keeps this loop firing until StopAllCoroutines ends it.
		StartCoroutine ("shooting");
	}

	public void strzelajZf16(){
		StartCoroutine ("f16minigun");
	}

	IEnumerator f16minigun(){
		// Here the barrels are the children of robot's second child, fired 0.1 s apart.
		for(int i = 0; i<robot.GetChild(1).childCount; i++){

			Transform  lufka = robot.GetChild(1).GetChild(i);
			PhotonNetwork.Instantiate ("naboj", lufka.position, lufka.rotation, 0);
			PhotonNetwork.Instantiate ("FxMachinecunMuzzleFlash", lufka.position, lufka.rotation, 0);
			yield return new WaitForSeconds (.1f);
		}

		StartCoroutine ("f16minigun");
	}

	public void startRockets(){
		StartCoroutine ("rockets");
	}

	IEnumerator rockets(){

		for(int i = 0; i<robot.GetChild(1).childCount; i++){

			Transform  lufka = robot.GetChild(1).GetChild(i);
			PhotonNetwork.Instantiate ("MissilePodMissileMulti", lufka.position, lufka.rotation, 0);
			yield return new WaitForSeconds (.5f);
		}

		StartCoroutine ("rockets");

	}

	public void strzelajZczolgu(){
		StartCoroutine ("tankShoot");
	}

	IEnumerator tankShoot(){

		Transform  lufka = robot.GetChild(0).GetChild(0);
		GameObject granat = PhotonNetwork.Instantiate ("naboj", lufka.position, lufka.rotation, 0);
		// Shells from a robot whose name contains wyrzutnia are made non-kinematic so that physics
		// moves them.
		if (robot.name.Contains ("wyrzutnia")) {
			granat.GetComponent<Rigidbody> ().isKinematic = false;
		}
		PhotonNetwork.Instantiate ("FxMachinecunMuzzleFlash", lufka.position, lufka.rotation, 0);
		yield return new WaitForSeconds (.5f);

		StartCoroutine ("tankShoot");
	}

	public void zrzucBombe(){
		if (canShoot) {
			// Flips to false, and resetBtnBomb flips it back after 2 s, so drops closer together
			// than that are ignored.
			canShoot = !canShoot;
			Transform  lufka = robot.GetChild(0).GetChild(0);
			PhotonNetwork.Instantiate ("bronie/granat", lufka.position, lufka.rotation, 0);

			Invoke ("resetBtnBomb", 2f);
		}
	}

	void resetBtnBomb(){
		canShoot = !canShoot;
	}

	public void setTargetTank(bool hasTarget,Transform target){
	
		if (hasTarget) {

			Transform  lufka = robot.GetChild(0).GetChild(0);
			lufka.LookAt (target.position);

		} else {
			robot.GetChild (0).GetChild (0).localEulerAngles = new Vector3 (0f, 0f,90f);
		}
	}

	public void setTarget(bool hasTarget,Transform target){

		if (hasTarget) {

			for(int i = 0; i<robot.childCount; i++){

				Transform  lufka = robot.GetChild(i).GetChild(0);
				lufka.LookAt (target.position);
			}
		} else {
		
			

			// The reset needs robot to have at least three children, each with a barrel as its
			// first child.
			robot.GetChild (0).GetChild (0).localEulerAngles = new Vector3 (0f, 180f, 0f);
			robot.GetChild (1).GetChild (0).localEulerAngles = Vector3.zero;
			robot.GetChild (2).GetChild (0).localEulerAngles = Vector3.zero;



		}

	}


	public void przestanStrzelac(){
		// Ends every weapon loop on this component at once; the bomb's Invoke is not a coroutine
		// and keeps running.
		StopAllCoroutines();
	}

}

/*
 * Runs a repeating day/night cycle by rotating this object and tinting the grass material and
 * ambient light. It also runs random rain spells, and once the tutorial flag is 1 it spawns
 * cavemen on a schedule set by difficulty. Both coroutines restart themselves by name at the end
 * of a cycle.
 */
using UnityEngine;
using System.Collections;

public class dayNight : MonoBehaviour {

	public MeshRenderer grassMat;
	Quaternion startRot;
	public GameObject clouds;
	public GameObject[] caveMan;
	float speed = 1.0f;
	
	void Start(){
		StartCoroutine("dayNightCycle");
		StartCoroutine("rain");
		if ( PlayerPrefs.GetInt("tutorial") == 1 ){
			switch(PlayerPrefs.GetInt("difficultyLevel", 0)){
			case 0:
				// InvokeRepeating fixes the delay and interval once, so they stay the same for the
				// session. A difficulty level other than 0 or 1 spawns no cavemen.
				InvokeRepeating("createCaveman", Random.Range(60.0f, 200.0f), Random.Range(200, 500));
				break;
			case 1:
				InvokeRepeating("createCaveman", Random.Range(2.0f, 60.0f), Random.Range(60, 200));
				break;
			}
		}
	}

	void createCaveman(){
		Instantiate(caveMan[Random.Range(0, caveMan.Length)], new Vector3(188.6f, 0.0f, -614.9f), Quaternion.identity);
	}

	IEnumerator dayNightCycle(){
		float czas = 0.0f;
		float procent = 0.0f;
		float kat = 0.0f;
		startRot = transform.rotation;
		while(true){
			czas += speed * Time.deltaTime;
			czas = Mathf.Clamp(czas, 0.0f, 360.0f);
			transform.RotateAround(transform.position, new Vector3(speed * Time.deltaTime, speed * Time.deltaTime, 0.0f), 
			                       speed * Time.deltaTime );
			// czas grows by speed units per second up to 360, so procent reaches 75 at czas 270.
			// For example, czas 135 gives procent 37.5 and brightness 1 - 135/270 = 0.5.
			procent = (czas * 100)/360;
			procent = Mathf.Clamp(procent, 0.0f, 100.0f);
			if ( procent < 75.0f ){
				float kol = 1 - czas / (270.0f);
				grassMat.material.SetColor("_MainColor", new Color(kol, kol, kol, 1.0f));
				RenderSettings.ambientIntensity = kol;
			}
			else if ( procent >= 75.0f ) {
				kat += speed * Time.deltaTime;
				kat = Mathf.Clamp(kat, 0.0f, 90.0f );
				// This equals kat/100, so the brightness climbs from 0 back to 0.9 as kat reaches
				// 90.
				float kol = (kat * 90) / 90 / 100;
				grassMat.material.SetColor("_MainColor", new Color(kol, kol, kol, 1.0f));
				RenderSettings.ambientIntensity = kol;
			}
			yield return null;
			if ( procent >= 100.0f ){
				transform.rotation = startRot;
				StartCoroutine("dayNightCycle");
				yield break;
			}
		}
	}

	IEnumerator rain(){
		while(true){
			yield return new WaitForSeconds(Random.Range(30.0f, 500.0f));
			Camera.main.transform.GetChild(1).gameObject.SetActive(true);
			clouds.SetActive(true);
			GetComponent<AudioSource>().Play ();
			yield return new WaitForSeconds(Random.Range(10.0f, 30.0f));
			Camera.main.transform.GetChild(1).GetComponent<ParticleSystem>().Stop ();
			clouds.GetComponent<ParticleSystem>().Stop();
			GetComponent<AudioSource>().Stop ();
			yield return new WaitForSeconds(5.0f);
			Camera.main.transform.GetChild(1).gameObject.SetActive(false);
			clouds.SetActive(false);
			StartCoroutine("rain");
			yield break;
		}
	}

}

/*
 * Controls one enemy creature. Start can spawn a nest prefab, picks the active model child by the
 * mojaPostac index, caches that model's animator, audio source, health bar and skinned mesh
 * renderer, then starts a behaviour based on mojeZachowanie. Control moves between three
 * coroutines: spaceruj walks back and forth, idzZaGraczem chases and strikes the current target,
 * and reachPos waits for the agent to stop at home before walking again. Trigger events switch
 * agresywny enemies between chasing and returning, and atakowany applies hits and handles death
 * and respawn. The chase and return enumerators are kept in shared fields and replaced before each
 * restart, so the StopCoroutine calls reach the run that is currently active.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;
using Random = UnityEngine.Random;

public class enemyCtrlSingle : Photon.PunBehaviour {
	
	SphereCollider sc;
	NavMeshAgent nma;
	public enum rodzajPrzeciwnika { postac1, postac2, postac3, postac4, postac5 }
	public rodzajPrzeciwnika mojaPostac;
	[System.Serializable]
	public enum zachowanie { bardzoAgresywny, agresywny, neutralny, pasywny, tchorzliwy }
	public zachowanie mojeZachowanie;

	public int zasieg = 10;
	public int hp = 100;
	Transform player;
	Vector3 initPos;

	public Animator anim;
	SphereCollider scAttack;
	AudioSource aSource;

	ThirdPersonController tpr;

	Transform pasek;

	public bool createEgg = true;

	SkinnedMeshRenderer smr;

	triceratopsFamilyCtrl familyCtrl;

	IEnumerator idzZaGraczemCo, reachPosCo;

	GameObject uiInfoBehaviour;

	// Use this for initialization
	void Start () {
		if (createEgg) Instantiate(Resources.Load<GameObject>("gniazdo"), transform.position, Quaternion.identity);
		sc = transform.GetComponent<SphereCollider>();
		nma = transform.GetComponent<NavMeshAgent>();
		// Model children must be in the same order as rodzajPrzeciwnika; for example, postac3 uses
		// child index 2. The health bar is the first grandchild of that model's first child.
		pasek = transform.GetChild((int)mojaPostac).GetChild(0).GetChild(0);

		anim = transform.GetChild((int)mojaPostac).GetComponent<Animator>();
		aSource = transform.GetChild((int)mojaPostac).GetComponent<AudioSource>();

		// Created here but not started, so OnTriggerEnter and atakowany have an enumerator to pass
		// to StopCoroutine even before any chase or return has run.
		idzZaGraczemCo = idzZaGraczem();
		reachPosCo = reachPos();

		// Uses the renderer on the model root, or else the first direct child that has one; if
		// neither has one, smr stays unset.
		if (transform.GetChild((int)mojaPostac).GetComponent<SkinnedMeshRenderer>() == null)
		{
			for (int i = 0; i < transform.GetChild((int)mojaPostac).childCount; i++)
			{
				if (transform.GetChild((int)mojaPostac).GetChild(i).GetComponent<SkinnedMeshRenderer>() != null)
				{
					smr = transform.GetChild((int)mojaPostac).GetChild(i).GetComponent<SkinnedMeshRenderer>();
					break;
				}
			}
		}
		else
			smr = transform.GetChild((int)mojaPostac).GetComponent<SkinnedMeshRenderer>();

		// The starting target is the object tagged Player; OnTriggerEnter can later replace it
		// with a family object.
		player = GameObject.FindGameObjectWithTag("Player").transform;

		// Home point used by every return trip and by respawn.
		initPos = transform.position;
		// Only the two aggressive behaviours start a coroutine here; the other three stay idle
		// until they are hit.
		switch (mojeZachowanie) {
			case zachowanie.bardzoAgresywny :
				StartCoroutine (idzZaGraczemCo);
				anim.Play ("run");
				break;
			case zachowanie.agresywny :
				// Started by name so that StopCoroutine("spaceruj") in idzZaGraczem can stop it.
				StartCoroutine("spaceruj");
				break;
			case zachowanie.neutralny :
			
				break;
			case zachowanie.pasywny :
			
				break;
			case zachowanie.tchorzliwy :
			
				break;
		}

	}

	/// <summary>
	/// Moves with Translate rather than the agent, at 5 units per second for one leg. It then turns
	/// 180 degrees, walks a second leg, and starts a new copy of itself by name. Each frame removes
	/// deltaTime divided by a fresh roll between 0.5 and 2: a 0.02 s frame removes between 0.01 and
	/// 0.04 from the 5 s budget.
	/// </summary>
	IEnumerator spaceruj(){
		float waitForStepTime = 5;
		while (waitForStepTime>0) {
			transform.Translate(Vector3.forward * 5 * Time.deltaTime );
			waitForStepTime -= Time.deltaTime / (Random.Range(0.5f,2));
			yield return null;
		}

		transform.RotateAround (transform.position, Vector3.up, 180.0f);
		waitForStepTime = 5;
		while (waitForStepTime > 0) {
			transform.Translate (Vector3.forward * 5 * Time.deltaTime);
			waitForStepTime -= Time.deltaTime / (Random.Range (0.5f, 2));
			yield return null;
		}
		StartCoroutine("spaceruj");
	}

	/// <summary>
	/// Chases by resending the target position every frame until the agent is within
	/// stoppingDistance. It then faces the target, sets the attack flag, and waits 0.5 s before
	/// striking. If the target is still alive it queues a fresh chase; otherwise it heads home
	/// through reachPos.
	/// </summary>
	IEnumerator idzZaGraczem(){
		StopCoroutine("spaceruj");
		anim.SetBool("attack", false);
		nma.SetDestination (player.position);
		if (player.tag == "Player") {
		
			mainCharacterCtrlMulti mcc = player.GetComponent<mainCharacterCtrlMulti> ();
		}
		if (transform.GetChild ((int)mojaPostac).GetComponent<Animator> () != null) {
		
			transform.GetChild ((int)mojaPostac).GetComponent<Animator> ().SetBool ("biegnie", true);
		}
		// remainingDistance only means something once a path exists; before that, the loop below
		// could end at once.
		yield return new WaitUntil(() => nma.hasPath == true);
		while (nma.remainingDistance > nma.stoppingDistance) {
			nma.SetDestination (player.position);
			yield return null;
		}
		transform.LookAt (player);
		anim.SetBool("attack", true);
		yield return new WaitForSeconds(0.5f);
		// This reach of 20 units is checked after the 0.5 s wind-up and is separate from
		// stoppingDistance, so a target that moved away by then takes no damage.
		if (Vector3.Distance (transform.position, player.position) <= 20) {
		
			if (player.tag == "Player") {
			
				// Integer Random.Range excludes its upper bound, so the player loses 3, 4 or 5 hp.
				// No damage is dealt while a tutorial instance exists.
				if(tutorialCtrl.getInstance == null)
					globalData.dane.hpGracza(Random.Range (-5, -2));
			}
			else if(player.tag == "family")
			{
				familyCtrl = player.GetComponent<triceratopsFamilyCtrl>();
				familyCtrl.myHp();
			}
		}
		if (player.tag == "Player") {
		
			if (globalData.dane.hpWartosc > 0) {
			
				idzZaGraczemCo = idzZaGraczem();
				StartCoroutine(idzZaGraczemCo);
			} else {
					nma.SetDestination (initPos);
					reachPosCo = reachPos ();
					StartCoroutine(reachPosCo);
			}
		} else if (player.tag == "family") {
		
			familyCtrl = player.GetComponent<triceratopsFamilyCtrl>();
			// A family target ends the chase when its hp reaches 0 or it is asleep.
			if (familyCtrl.hp > 0 && !familyCtrl.sleeping) {
			
				idzZaGraczemCo = idzZaGraczem();
				StartCoroutine(idzZaGraczemCo);
			} else {
			
				nma.SetDestination(initPos);
				reachPosCo = reachPos ();
				StartCoroutine(reachPosCo);
				anim.SetBool("attack", false);
			}
		}
	}

	/// <summary>
	/// Only agresywny enemies react, and a sleeping family member is ignored. Whoever enters
	/// becomes the new target.
	/// </summary>
	public void OnTriggerEnter(Collider coll){
		if (coll.tag == "Player" || coll.tag == "family") {
			if (mojeZachowanie == zachowanie.agresywny) {
				if (coll.GetComponent<triceratopsFamilyCtrl>() != null) {
					if (coll.GetComponent<triceratopsFamilyCtrl>().sleeping)
						return;
				}
				player = coll.transform;
				// Both runs are stopped so a return trip and an old chase do not fight over the
				// agent's destination.
				StopCoroutine(reachPosCo);
				StopCoroutine(idzZaGraczemCo);

				idzZaGraczemCo = idzZaGraczem();
				StartCoroutine(idzZaGraczemCo);

				anim.Play("run");
			}
		}
	}

	void OnTriggerExit(Collider coll){
		if (coll.tag == "Player" || coll.tag == "family") {
			if (mojeZachowanie == zachowanie.agresywny) {
				StopCoroutine(idzZaGraczemCo);
				nma.SetDestination(initPos);
				reachPosCo = reachPos();
				StartCoroutine(reachPosCo);
				anim.SetBool("attack", false);
				anim.Play("run");
			}
		}
	}

	/// <summary>
	/// Plays the hit sound and stops the chase. A tchorzliwy enemy flees first; after hp is
	/// reduced, the enemy either dies or reacts based on its behaviour.
	/// </summary>
	public void atakowany(int amount){
		
		aSource.PlayOneShot (aSource.clip);
		StopCoroutine (idzZaGraczemCo);

		Vector3 posToSpwawn = new Vector3 ();

		// The bar shows hp after this hit, and no less than 0.
		pasek.localScale = new Vector3((Mathf.Max(hp - amount, 0)/100f), 1f, 1f);
		if (mojeZachowanie == zachowanie.tchorzliwy) {
			
			// The flee point is a random offset of up to 100 units on x and 20 on z, at the
			// current height.
			nma.SetDestination (new Vector3(transform.position.x + Random.Range (-100f, 100f), transform.position.y, transform.position.z + Random.Range (-20f, 20f)));
			StopCoroutine (reachPosCo);
			// A fresh return trip each hit, so a finished one is not restarted empty.
			reachPosCo = reachPos ();
			StartCoroutine(reachPosCo);
			anim.Play ("run");
		}
		
		hp -= amount;
		if(hp <= 0){
		
			GameObject zloteJajo;

			// The counter counts kills from 0 to 4. A kill with the counter at 4 grants the item
			// and the golden egg UI, then resets it to 0, so every fifth kill pays out.
			if(PlayerPrefs.GetInt("goldenEgg", 0) >= 4){
				
				PlayerPrefs.SetInt("goldenEgg", 0);
				Instantiate(Resources.Load<GameObject>("owoce/item_pokemon_klocek"), mainCharacterCtrl.getInstance.transform.position, Quaternion.identity);
				zloteJajo = Instantiate(Resources.Load<GameObject>("goldenEgg"), Vector3.zero, Quaternion.identity, mainCharacterCtrl.getInstance.UIGry.transform);
				zloteJajo.transform.localPosition = Vector3.zero;
			}else
				PlayerPrefs.SetInt("goldenEgg", PlayerPrefs.GetInt("goldenEgg", 0) + 1);

			if(mojaPostac == rodzajPrzeciwnika.postac4)
				transform.GetChild((int)mojaPostac).gameObject.AddComponent<Rigidbody>();

			nma.SetDestination (transform.position);
			Instantiate(mainCharacterCtrl.getInstance.meat, transform.position + Vector3.up, Quaternion.identity);
			anim.Play("die");

			transform.GetChild((int)mojaPostac).tag = "Untagged";

			sc.enabled = false;

			// Stops the walk, chase, return and flash runs. respawn is started afterwards, so it
			// is not affected.
			StopAllCoroutines();
			CancelInvoke("wlaczAnimacjeIdle");
			StartCoroutine("respawn");

			// The roll is 5 to 14. The level check reads exp before this kill is added: with 98
			// stored and 10 gained, exp becomes 108, and the next kill raises the level and resets
			// exp to 0.
			int expGained = UnityEngine.Random.Range (5, 15);
			PlayerPrefs.SetInt ("expGained", PlayerPrefs.GetInt ("expGained") + expGained);

			if (PlayerPrefs.GetInt ("exp") >= 100) {
			
				PlayerPrefs.SetInt ("lvlOfPlayer", PlayerPrefs.GetInt ("lvlOfPlayer") + 1);
				PlayerPrefs.SetInt ("exp", 0);
			} else
				PlayerPrefs.SetInt ("exp", PlayerPrefs.GetInt ("exp") + expGained);

			PlayerPrefs.SetInt ("killedEnemies", PlayerPrefs.GetInt ("killedEnemies") + 1);
			lvlExpCoins.getInstance.Start ();
		}else{
			// Non-passive, non-cowardly enemies chase again after a hit; pasywny and tchorzliwy
			// enemies only schedule a method call 1 s later.
			StartCoroutine(changeTex());

			if (mojeZachowanie != zachowanie.pasywny && mojeZachowanie != zachowanie.tchorzliwy) {
				
				idzZaGraczemCo = idzZaGraczem();
				StartCoroutine(idzZaGraczemCo);
			}else if(mojeZachowanie == zachowanie.pasywny)
			{
				Invoke("wlaczAnimacjeIdle", 1f);
			}else if(mojeZachowanie == zachowanie.tchorzliwy)
			{
				Invoke("wlaczAnimacjeRun", 1f);
			}
			
		}
		posToSpwawn = Camera.main.WorldToScreenPoint (new Vector3 (transform.position.x + Random.Range (0, 5), transform.position.y + Random.Range (2, 10), transform.position.z + Random.Range (0, 5)));
				
	}

	/// <summary>
	/// Tints the model red, then raises green and blue by 2 per second. The color is back to white
	/// after about 0.5 s, and then the shader is switched.
	/// </summary>
	IEnumerator changeTex()
	{
		smr.material.shader = Shader.Find("Legacy Shaders/Diffuse");
		smr.material.color = Color.red;
		while(smr.material.color.g < 1)
		{
			smr.material.color = new Color(smr.material.color.r, Mathf.Clamp01(smr.material.color.g + Time.deltaTime * 2), Mathf.Clamp01(smr.material.color.b + Time.deltaTime * 2), 1f);
			yield return null;
		}
		smr.material.shader = Shader.Find("Mobile/Diffuse");
	}

	/// <summary>
	/// Hides the model and disables its BoxCollider after 2 s. After 120 s more, it spawns a random
	/// prefab from mainCharacterCtrl's enemy array at the home point, then destroys this object.
	/// </summary>
	IEnumerator respawn(){
		yield return new WaitForSeconds(2f);
		transform.GetChild((int)mojaPostac).gameObject.SetActive(false);
		transform.GetChild((int)mojaPostac).GetComponent<BoxCollider>().enabled = false;
		yield return new WaitForSeconds(120f);
		Instantiate(mainCharacterCtrl.getInstance.enemy[Random.Range(0, mainCharacterCtrl.getInstance.enemy.Length)], initPos, Quaternion.identity);
		Destroy(gameObject);
	}

	void destroy(){
		Destroy (this.gameObject);
	}

	void wlaczAnimacjeIdle()
	{
	}
	void wlaczAnimacjeRun()
	{
		
	}

	/// <summary>
	/// The opening delay gives the agent time to start moving; a standing agent with an old path
	/// would otherwise pass both waits at once. Once stopped, it clears the running flag, waits 2 s
	/// and starts walking by name.
	/// </summary>
	IEnumerator reachPos(){
		yield return new WaitForSeconds(0.5f);
		yield return new WaitUntil(() => nma.hasPath == true);
		yield return new WaitUntil(() => nma.velocity.sqrMagnitude == 0f);
		if(transform.GetChild((int)mojaPostac).GetComponent<Animator>())
			transform.GetChild((int)mojaPostac).GetComponent<Animator>().SetBool("biegnie", false);
		yield return new WaitForSeconds(2f);
		StartCoroutine ("spaceruj");
	}
}

/*
 * Drives a NavMesh creature whose routine depends on the food amount held in eatingAndDrinking.
 * Start takes the Animator, start position, hungry indicator (last child) and collider, then
 * launches walk, which picks random behaviours while food stays at or above 25 and otherwise shows
 * the hungry state until food recovers. Trigger events collect objects named with "owoc" into
 * foodAround and divert the creature into goForFood, which eats the item, adds 10 food and then
 * resumes walk or chases the next queued item. The goingForFood flag stops OnTriggerEnter from
 * starting a second food run while one is active.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class triceratopsFamilyCtrl : MonoBehaviour {

	[HideInInspector] public Animator anim;

	public int hp = 100;

	Vector3 startPos;


	UnityEngine.AI.NavMeshAgent nma;

	[HideInInspector] public GameObject hungryInfo;

	public static triceratopsFamilyCtrl getInstance;

	bool goingForFood;

	public System.Collections.Generic.List<Transform> foodAround = new System.Collections.Generic.List<Transform> ();

	SphereCollider sc;

	public Transform[] powieki;

	public bool sleeping;

	public Transform water; 

	float myFoodCount = 100f;

	public Image myHpImg;

	void Start () 
	{
		
		// Everything below, including starting walk and setting getInstance, happens only when a
		// NavMeshAgent is attached.
		if (transform.GetComponent<UnityEngine.AI.NavMeshAgent> () != null)
		{

			for (int i=0;i<transform.childCount;i++) 
			{
				if (transform.GetChild (i).gameObject.activeInHierarchy)  
				{
					// The loop keeps overwriting anim, so it ends up as the Animator of the last
					// active child.
					anim = transform.GetChild (i).GetComponent<Animator> ();

				}
			}

			nma = GetComponent<UnityEngine.AI.NavMeshAgent> ();

			startPos = transform.position;

			hungryInfo = transform.GetChild (transform.childCount - 1).gameObject;

			sc = GetComponent<SphereCollider> ();

			getInstance = this;

			StartCoroutine ("walk");
		}
	}

	public void myHp()
	{
		mainCharacterCtrl.getInstance.info.text = "宝宝正在被攻击！";
		anim.Play ("hitten");

		// Each hit removes one point, clamped to 0..100; at hp 1 a hit gives 0 and triggers the
		// branch below, and later hits keep hp at 0 and trigger it again.
		hp = Mathf.Clamp(hp -1 , 0, 100);

		// The bar's width is the hp fraction, e.g. hp 40 gives an x scale of 0.4.
		myHpImg.transform.localScale = new Vector3 (hp / 100f, 1, 1);

		if (hp <= 0) 
		{

			globalData.dane.hpGracza (-globalData.dane.hpWartosc);
		}
	}


	IEnumerator walk () 
	{
		yield return new WaitForEndOfFrame ();

		while (eatingAndDrinking.getInstance.foodAmountTriceratops >= 25f) 
		{
			// The integer overload excludes 3, so zachowanie is 0, 1 or 2; a 0 rolled at food 90
			// or below falls through to the plain walking branch.
			int zachowanie = Random.Range (0, 3);

			if (eatingAndDrinking.getInstance.foodAmountTriceratops > 90f && zachowanie == 0) //spanie
			{
				nma.SetDestination (new Vector3 (31.73f, 0.232f, -566.63f));

				yield return new WaitForEndOfFrame ();
				// Waiting for a complete path first keeps the distance check below from being read
				// before a path exists.
				yield return new WaitUntil (()=>nma.pathStatus == UnityEngine.AI.NavMeshPathStatus.PathComplete);
				// The wait also ends early once food drops to 25, so a hungry creature still falls
				// asleep wherever it stopped.
				yield return new WaitUntil (()=>nma.remainingDistance <= 0.5f || eatingAndDrinking.getInstance.foodAmountTriceratops <= 25f);

				anim.Play ("sleep");
				sleeping = true;

				// Both powieki entries are stretched while asleep and restored afterwards, so the
				// array needs at least two elements.
				powieki [0].localScale = new Vector3 (1f, 3f, 1f);
				powieki [1].localScale = new Vector3 (1f, 3f, 1f);

				yield return new WaitForSeconds (Random.Range (30f, 60f));

				powieki [0].localScale = new Vector3 (1f, 1f, 1f);
				powieki [1].localScale = new Vector3 (1f, 1f, 1f);

				sleeping = false;
				anim.Play ("run");
			}
			else if (eatingAndDrinking.getInstance.foodAmountTriceratops >= 25f && zachowanie == 1) //pic
			{

				nma.SetDestination (new Vector3 (28.93f, 0.263f, -566.63f));

				yield return new WaitForEndOfFrame ();
				yield return new WaitUntil (()=>nma.pathStatus == UnityEngine.AI.NavMeshPathStatus.PathComplete);
				// The arrival tolerance grows with scale, which goForFood raises by 0.01 per item;
				// at scale 1.2 the creature stops within 1.9.
				yield return new WaitUntil (()=>nma.remainingDistance <= 0.7f + transform.localScale.x);

				// Targeting its own position halts the agent before it turns to face water.
				nma.SetDestination (transform.position);
				transform.LookAt (water);

				anim.Play ("drink");
				yield return new WaitForSeconds (Random.Range(5f,10f));

				anim.Play ("run");
			}
			else if (eatingAndDrinking.getInstance.foodAmountTriceratops >= 25f) //chodza
			{
				// Walks to a point 50 units ahead of the start position, then 50 units back from
				// wherever it arrived.
				nma.SetDestination (startPos+transform.forward*50f);
				yield return new WaitUntil (()=>nma.remainingDistance <= 0.5f || eatingAndDrinking.getInstance.foodAmountTriceratops <= 25f);

				nma.SetDestination (transform.position-transform.forward*50f);
				yield return new WaitUntil (()=>nma.remainingDistance <= 1f || eatingAndDrinking.getInstance.foodAmountTriceratops <= 25f);
			}				


		}


		// Reached once food falls below 25.
		nma.SetDestination (transform.position);
		anim.Play ("hungry");
		StartCoroutine ("hungryLookAt");

		yield return new WaitUntil (()=>eatingAndDrinking.getInstance.foodAmountTriceratops >= 25f);

		hungryInfo.SetActive (false);
		// Once food is back at 25 or more, walk restarts as a fresh coroutine and this one ends.
		StartCoroutine ("walk");
	}


	IEnumerator hungryLookAt () 
	{
		hungryInfo.SetActive (true);

		// Runs until walk or goForFood deactivates the indicator.
		while (hungryInfo.activeInHierarchy) 
		{
			hungryInfo.transform.LookAt (Camera.main.transform);

			yield return null;
		}
	}

	void OnTriggerEnter(Collider coll)
	{
		if (coll.name.Contains ("owoc")) 
		{
			
			// Sleeping creatures ignore new items, and duplicates are skipped.
			if (!foodAround.Contains (coll.transform) && !sleeping) 
			{
				foodAround.Add (coll.transform);
			}


			if (foodAround.Count > 0 && !goingForFood && !sleeping) 
			{
				// Stopping by name works because walk is always started by name.
				StopCoroutine ("walk");
				StartCoroutine ("hungryLookAt");
				StartCoroutine ("goForFood", foodAround [0]);
			}
		}
	}

	void OnTriggerExit(Collider coll)
	{
		if (coll.name.Contains("owoc")) 
		{
			if (foodAround.Contains (coll.transform)) 
			{
				foodAround.Remove (coll.transform);
			}

		}
	}

	IEnumerator goForFood (Transform item) 
	{
		goingForFood = true;

		yield return new WaitForEndOfFrame ();

		anim.Play ("run");

		// A destroyed item is removed from the list instead of being targeted.
		if (item != null) 
		{
			nma.SetDestination (item.position);
		} else 
		{
			foodAround.Remove (item);
		}

		yield return new WaitUntil (()=>nma.pathStatus == UnityEngine.AI.NavMeshPathStatus.PathComplete);
		yield return new WaitUntil (()=>nma.remainingDistance <= 0.5f);



		if (item != null) 
		{
			foodAround.Remove (item);
			Destroy (item.gameObject);
			// Each item eaten grows the creature by 0.01 on every axis.
			transform.localScale += Vector3.one * 0.01f;


			// Closes the food panel in tworzenieSwiata, stops its waitForFoodStatus wait and
			// resets behaviourOfFood to -1.
			tworzenieSwiata.getInstance.foodPanel.SetActive (false);
			tworzenieSwiata.getInstance.StopCoroutine ("waitForFoodStatus");

			tworzenieSwiata.getInstance.behaviourOfFood = -1;

			tworzenieSwiata.getInstance.GetComponent<Image> ().enabled = true;

			// Adds 10 and caps at 100, e.g. 95 becomes 100.
			eatingAndDrinking.getInstance.foodAmountTriceratops += 10;
			eatingAndDrinking.getInstance.foodAmountTriceratops = Mathf.Clamp (eatingAndDrinking.getInstance.foodAmountTriceratops, 0, 100);

		} else 
		{
			foodAround.Remove (item);
		}

		// Food of exactly 25 takes this branch, because it is checked first.
		if (eatingAndDrinking.getInstance.foodAmountTriceratops >= 25f) 
		{
			anim.Play ("run");
			StartCoroutine ("walk");
			hungryInfo.SetActive (false);
			goingForFood = false;


		} else if (eatingAndDrinking.getInstance.foodAmountTriceratops <= 25f) 
		{
			anim.Play ("hungry");
			goingForFood = false;


			// foodAround[0] is the oldest item still inside the trigger.
			if (foodAround.Count >0) 
			{
				StartCoroutine ("goForFood", foodAround[0]);
			} else 
			{
				// No fruit left: walk waits hungry until food reaches 25, then walks again.
				StartCoroutine ("walk");
			}
		}
	}
}

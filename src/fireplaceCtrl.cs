/*
 * Runs a campfire. It shrinks the flame particles over time, takes items with a matching tag as
 * fuel, and spends a food count kept in PlayerPrefs under "foodCount" either to feed the player or
 * to put meat on the fire. Meat on the fire is counted in foodCount and shown as "n/2" on the
 * TextMesh labels. When that count reaches two, each registered family member stops its
 * goToPointCo coroutine and starts goForFood. checkStatus tells eatingAndDrinking whether any
 * family member has atttentionStarted set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class fireplaceCtrl : MonoBehaviour
{
	private void Start()
	{
		// Registered first so other scripts can reach the fire through getInstace.
		fireplaceCtrl.getInstace = this;
		this.meatIcon = base.transform.GetChild(0);
		this.refreshFoodCount();
		base.StartCoroutine("flame");
	}

	private void Update()
	{
		// Turns the icon toward the main camera each frame so it keeps facing the view.
		this.meatIcon.LookAt(Camera.main.transform);
	}

	public void openOrHidePanel()
	{
		this.meatPanel.SetActive(!this.meatPanel.activeInHierarchy);
	}

	private IEnumerator flame()
	{
		float decayRate = 2f;
		while (this.ps != null)
		{
			// Maps 0 to 100 onto a start size of 0 to 3, so 50 gives 1.5. The value drops 2 per
			// second until it is at or below zero, and the loop ends if ps becomes null.
			float size = this.flameValue * 3f / 100f;
			if (this.flameValue > 0f)
			{
				this.flameValue -= decayRate * Time.deltaTime;
			}
			ParticleSystem.MainModule mainModule = this.ps.main;
			mainModule.startSize = new ParticleSystem.MinMaxCurve(size);
			yield return null;
		}
		yield break;
	}

	private void OnTriggerEnter(Collider coll)
	{
		if (coll.tag == "item_deska_klocek")
		{
			// Each accepted item adds 10 fuel, capped at 100, and the item is destroyed.
			this.flameValue += 10f;
			this.flameValue = Mathf.Clamp(this.flameValue, 0f, 100f);
			UnityEngine.Object.Destroy(coll.gameObject);
		}
	}

	public void eat()
	{
		// Eating refills the player's food to 100 and adds 100 to hpWartosc, capped at 500. It
		// then spends one stored food and refreshes the count label.
		if (PlayerPrefs.GetInt("foodCount") > 0)
		{
			mainCharacterCtrl.getInstance.GetComponent<AudioSource>().Play();
			eatingAndDrinking.getInstance.foodAmount = 100f;
			globalData.dane.hpWartosc += 100;
			globalData.dane.hpWartosc = Mathf.Clamp(globalData.dane.hpWartosc, 0, 500);
			globalData.dane.hp.text = globalData.dane.hpWartosc.ToString() + " 生命";
			PlayerPrefs.SetInt("foodCount", PlayerPrefs.GetInt("foodCount") - 1);
			this.refreshFoodCount();
		}
		else
		{
			this.infoPanel.transform.GetChild(0).GetComponent<Text>().text = "你没有任何吃的了，可以打猎或者收集果实。";
			this.infoPanel.SetActive(true);
		}
	}

	public void dropFood()
	{
		// Checks run in order: the player must be within 10 units, the fire must hold fewer than
		// two pieces, and at least one stored food must remain.
		if (Vector3.Distance(mainCharacterCtrl.getInstance.transform.position, base.transform.position) > 10f)
		{
			this.infoPanel.transform.GetChild(0).GetComponent<Text>().text = "你离篝火太远了，离近一点喂养宝宝。";
			this.infoPanel.SetActive(true);
		}
		else if (this.foodCount >= 2)
		{
			this.infoPanel.transform.GetChild(0).GetComponent<Text>().text = "篝火满了";
			this.infoPanel.SetActive(true);
		}
		else if (PlayerPrefs.GetInt("foodCount") > 0)
		{
			if (this.infoPanel.activeInHierarchy)
			{
				this.infoPanel.SetActive(false);
			}
			PlayerPrefs.SetInt("foodCount", PlayerPrefs.GetInt("foodCount") - 1);
			this.refreshFoodCount();
			// Copies the player's meat prefab 2 units above the fire. Its audio, hinge, sphere
			// collider and regenerateFoodOrWater components are removed, and a convex MeshCollider
			// is added so the meat can fall under gravity.
			GameObject droppedMeat = UnityEngine.Object.Instantiate<GameObject>(mainCharacterCtrl.getInstance.meat, base.transform.position + Vector3.up * 2f, Quaternion.identity);
			this.meats.Add(droppedMeat);
			droppedMeat.GetComponent<Rigidbody>().useGravity = true;
			UnityEngine.Object.DestroyObject(droppedMeat.GetComponent<AudioSource>());
			UnityEngine.Object.DestroyObject(droppedMeat.GetComponent<HingeJoint>());
			UnityEngine.Object.DestroyObject(droppedMeat.GetComponent<SphereCollider>());
			UnityEngine.Object.DestroyObject(droppedMeat.GetComponent<regenerateFoodOrWater>());
			droppedMeat.AddComponent<MeshCollider>().convex = true;
			this.addFood();
		}
		else
		{
			this.infoPanel.transform.GetChild(0).GetComponent<Text>().text = "你没有任何吃的了，可以打猎或者收集果实。";
			this.infoPanel.SetActive(true);
		}
	}

	public void refreshFoodCount()
	{
		// The default of 0 shows "x0" when the key has never been stored.
		this.uiMeatCount.text = string.Format("x{0}", PlayerPrefs.GetInt("foodCount", 0));
	}

	public void refreshFoodInFirePlace()
	{
		foreach (TextMesh textMesh in this.countInfo)
		{
			textMesh.text = string.Format("{0}/2", this.foodCount);
		}
	}

	public bool checkStatus()
	{
		// One member with atttentionStarted is enough to return true. An empty family returns
		// false.
		foreach (wifeAndSonCtrl member in this.family)
		{
			if (member.atttentionStarted)
			{
				return true;
			}
		}
		return false;
	}

	public void addFood()
	{
		this.foodCount++;
		this.refreshFoodInFirePlace();
		// Only the step to exactly 2 sends the family for food, since dropFood refuses more meat
		// once foodCount is 2.
		if (this.foodCount == 2)
		{
			for (int i = 0; i < this.family.Count; i++)
			{
				// family is an untyped ArrayList, so each entry is cast. An entry of any other
				// type throws here.
				wifeAndSonCtrl member = (wifeAndSonCtrl)this.family[i];
				// goToPointCo is stopped through its stored handle, while goForFood is started by
				// name.
				member.StopCoroutine(member.goToPointCo);
				member.StartCoroutine("goForFood");
			}
		}
	}

	private Transform meatIcon;

	public Text uiMeatCount;

	public GameObject meatPanel;

	public GameObject infoPanel;

	public static fireplaceCtrl getInstace;

	[HideInInspector]
	public int foodCount;

	public ParticleSystem ps;

	public TextMesh[] countInfo = new TextMesh[2];

	[HideInInspector]
	public ArrayList family = new ArrayList();

	public List<GameObject> meats = new List<GameObject>();

	[HideInInspector]
	public float flameValue = 100f;
}

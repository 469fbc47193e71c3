/*
 * Drains hunger values for the player and three companions plus one water value every frame, shows
 * them on fill bars and text, and raises warnings. Start caches UI pieces by fixed child indexes
 * (0, 1, 3, 5, 7) and registers the static instance, so the hierarchy's child order must match.
 * Update handles the drain, the display and the water warning, and passes -hpWartosc to hpGracza
 * whenever any value reaches zero. A self-restarting coroutine checks the four food values every
 * three seconds and toggles each bar's animator and colour. fireplaceCtrl reads the public amounts
 * and the static instance.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class eatingAndDrinking : MonoBehaviour
{
	private void Start()
	{
		// anims and imgs share one index scheme: slot 1 is the water bar at child 1, and slots 0,
		// 2, 3 and 4 are the food bars at children 0, 3, 5 and 7.
		this.anims[0] = base.transform.GetChild(0).GetComponent<Animator>();
		this.anims[1] = base.transform.GetChild(1).GetComponent<Animator>();
		this.anims[2] = base.transform.GetChild(3).GetComponent<Animator>();
		this.anims[3] = base.transform.GetChild(5).GetComponent<Animator>();
		this.anims[4] = base.transform.GetChild(7).GetComponent<Animator>();
		this.imgs[0] = base.transform.GetChild(0).GetChild(0).GetComponent<Image>();
		this.imgs[1] = base.transform.GetChild(1).GetChild(0).GetComponent<Image>();
		this.imgs[2] = base.transform.GetChild(3).GetChild(0).GetComponent<Image>();
		this.imgs[3] = base.transform.GetChild(5).GetChild(0).GetComponent<Image>();
		this.imgs[4] = base.transform.GetChild(7).GetChild(0).GetComponent<Image>();
		eatingAndDrinking.getInstance = this;
		// foodImg and foodTxt use a separate, packed order of the four food bars, so foodImg[1] is
		// the same Image as imgs[2].
		this.foodImg[0] = base.transform.GetChild(0).GetChild(0).GetComponent<Image>();
		this.foodImg[1] = base.transform.GetChild(3).GetChild(0).GetComponent<Image>();
		this.foodImg[2] = base.transform.GetChild(5).GetChild(0).GetComponent<Image>();
		this.foodImg[3] = base.transform.GetChild(7).GetChild(0).GetComponent<Image>();
		this.drinkingImg = base.transform.GetChild(1).GetChild(0).GetComponent<Image>();
		this.foodTxt[0] = base.transform.GetChild(0).GetChild(1).GetComponent<Text>();
		this.foodTxt[1] = base.transform.GetChild(3).GetChild(1).GetComponent<Text>();
		this.foodTxt[2] = base.transform.GetChild(5).GetChild(1).GetComponent<Text>();
		this.foodTxt[3] = base.transform.GetChild(7).GetChild(1).GetComponent<Text>();
		this.drinkingTxt = base.transform.GetChild(1).GetChild(1).GetComponent<Text>();
		// Started by name, which lets checkStatus restart itself the same way.
		base.StartCoroutine("checkStatus");
	}

	private void Update()
	{
		// Each drain divides the frame time by a fresh random divisor, so the player loses between
		// 1/8 and 1/2 point per second. Nothing here clamps the values, so they can go below zero.
		this.foodAmount -= Time.deltaTime / UnityEngine.Random.Range(2f, 8f);
		this.foodAmountWife -= Time.deltaTime / UnityEngine.Random.Range(4f, 8f);
		this.foodAmountSon -= Time.deltaTime / UnityEngine.Random.Range(4f, 8f);
		this.foodAmountTriceratops -= Time.deltaTime / UnityEngine.Random.Range(3f, 7f);
		// fillAmount takes 0 to 1, so the 0 to 100 values are divided by 100; for example, 42.5
		// fills 0.425 of the bar.
		this.foodImg[0].fillAmount = this.foodAmount / 100f;
		this.foodImg[1].fillAmount = this.foodAmountWife / 100f;
		this.foodImg[2].fillAmount = this.foodAmountSon / 100f;
		this.foodImg[3].fillAmount = this.foodAmountTriceratops / 100f;
		this.waterAmount -= Time.deltaTime / UnityEngine.Random.Range(5f, 10f);
		this.drinkingImg.fillAmount = this.waterAmount / 100f;
		this.foodTxt[0].text = string.Format("食物 {0}/100", Mathf.Round(this.foodAmount));
		this.foodTxt[1].text = string.Format("食物 {0}/100", Mathf.Round(this.foodAmountWife));
		this.foodTxt[2].text = string.Format("食物 {0}/100", Mathf.Round(this.foodAmountSon));
		this.foodTxt[3].text = string.Format("食物 {0}/100", Mathf.Round(this.foodAmountTriceratops));
		this.drinkingTxt.text = string.Format("水 {0}/100", Mathf.Round(this.waterAmount));
		// Water is checked here every frame rather than in the coroutine. At 15 or below, the
		// water bar's animator in slot 1 is switched on.
		if (this.waterAmount <= 15f)
		{
			mainCharacterCtrl.getInstance.info.text = "饮水不足";
			this.anims[1].enabled = true;
		}
		else
		{
			if (this.waterAmount == 16f)
			{
				mainCharacterCtrl.getInstance.info.text = string.Empty;
			}
			// Above the threshold, the water bar is reset to blue and its animator stopped.
			this.imgs[1].color = Color.blue;
			this.anims[1].enabled = false;
		}
		// With threshold 0, any of the five values reaching zero, water included, makes this call.
		// It repeats every frame while the condition holds.
		if (this.checkFoodStatus(0f))
		{
			globalData.dane.hpGracza(-globalData.dane.hpWartosc);
		}
	}

	private bool checkFoodStatus(float threshold)
	{
		// True if any of the five values is at or below threshold. Water is included here but not
		// in checkLowStatus.
		if (this.foodAmount <= threshold || this.waterAmount <= threshold || this.foodAmountSon <= threshold || this.foodAmountWife <= threshold || this.foodAmountTriceratops <= threshold)
		{
			return true;
		}
		return false;
	}

	private IEnumerator checkStatus()
	{
		// Waits three seconds, checks each food value against its anims/imgs slot, then starts a
		// fresh copy of itself instead of looping. Slot 1 (water) is skipped because Update
		// handles it.
		yield return new WaitForSeconds(3f);
		this.checkLowStatus(this.foodAmount, 0);
		this.checkLowStatus(this.foodAmountWife, 2);
		this.checkLowStatus(this.foodAmountSon, 3);
		this.checkLowStatus(this.foodAmountTriceratops, 4);
		base.StartCoroutine("checkStatus");
		yield break;
	}

	/// <summary>
	/// barIndex picks both the animator and the image, so it must match the bar order set in Start.
	/// 0 is the player, 2 to 4 the family.
	/// </summary>
	private void checkLowStatus(float food, int barIndex)
	{
		// At 25 or below, the bar's animator runs and the shared info text shows a warning.
		// barIndex 0 gets the first message and every other index gets the second.
		if (food <= 25f)
		{
			if (barIndex == 0)
			{
				mainCharacterCtrl.getInstance.info.text = "你快饿死了";
			}
			else
			{
				mainCharacterCtrl.getInstance.info.text = "你的宝宝快饿死了";
			}
			this.anims[barIndex].enabled = true;
		}
		else
		{
			// The shared info text is cleared only when no value, water included, is at or below
			// 25 and no family member has atttentionStarted set. A warning still in force
			// elsewhere is therefore not wiped.
			if (!this.checkFoodStatus(25f) && !fireplaceCtrl.getInstace.checkStatus())
			{
				mainCharacterCtrl.getInstance.info.text = string.Empty;
			}
			// Green with a stopped animator marks a food bar that is above 25.
			this.imgs[barIndex].color = Color.green;
			this.anims[barIndex].enabled = false;
		}
	}

	private Image drinkingImg;
	private Text drinkingTxt;

	/// <summary>
	/// Set in Start. fireplaceCtrl.eat writes foodAmount through it.
	/// </summary>
	public static eatingAndDrinking getInstance;

	private Image[] foodImg = new Image[5];
	private Text[] foodTxt = new Text[5];

	[HideInInspector]
	public float foodAmount = 100f;

	[HideInInspector]
	public float waterAmount = 100f;

	[HideInInspector]
	public float foodAmountWife = 100f;

	[HideInInspector]
	public float foodAmountSon = 100f;

	[HideInInspector]
	public float foodAmountTriceratops = 100f;

	private Animator[] anims = new Animator[5];

	private Image[] imgs = new Image[5];
}

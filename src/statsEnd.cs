/*
 * Shows the kill, experience and coin counts stored in PlayerPrefs and adds killedEnemies*kwota to
 * the saved monety total; for example, 4 kills at kwota 10 add 40.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class statsEnd : MonoBehaviour {


	public Text[] txt;

	[Header("--------Kwota Pieniedzy Za Jednego Robota------------")]
	public int kwota;

	// Use this for initialization
	void Start () {

		int killedEnemies = PlayerPrefs.GetInt ("killedEnemies");
		txt [0].text = "杀敌数：" + killedEnemies.ToString ();
		txt [2].text = "经验获取：" + PlayerPrefs.GetInt ("expGained").ToString ();
		txt [3].text = "金币获取：" + PlayerPrefs.GetInt ("coinsEarned").ToString ();
		PlayerPrefs.SetInt ("monety", PlayerPrefs.GetInt ("monety") + killedEnemies*kwota);
		
	}
	

}

/*
 * In Start, registers itself as getInstance and writes three labels on its first three Text
 * children from the PlayerPrefs keys "lvlOfPlayer", "exp" (shown out of 100) and "monety"; missing
 * keys show 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class lvlExpCoins : MonoBehaviour {

    public static lvlExpCoins getInstance;

    public void Start() {
        getInstance = this;
        transform.GetChild(0).GetComponent<Text>().text = string.Format("等级：{0}", PlayerPrefs.GetInt("lvlOfPlayer").ToString());
        transform.GetChild(1).GetComponent<Text>().text = string.Format("经验：{0}/100", PlayerPrefs.GetInt("exp").ToString());
        transform.GetChild(2).GetComponent<Text>().text = string.Format("金币：{0}", PlayerPrefs.GetInt("monety").ToString());
    }
}

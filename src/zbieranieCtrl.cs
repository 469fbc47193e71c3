/*
 * Coin pickup: a Player-tagged collider adds one to the saved coinsEarned, calls kolekcjaMonet(1),
 * plays sound 14 and removes the coin; if untouched, the coin is removed after 15 s.
 */
using UnityEngine;

public class zbieranieCtrl : MonoBehaviour
{

    void Start()
    {
        Invoke("zniszcz", 15f);
    }

    void OnTriggerEnter(Collider coll)
    {
       
        if (coll.tag=="Player") {
            PlayerPrefs.SetInt("coinsEarned", PlayerPrefs.GetInt("coinsEarned") + 1);
            globalData.dane.kolekcjaMonet(1);
            globalData.dane.gameCtrl.wlaczDzwiek(14);
            Destroy(this.gameObject);
        }
    }

    void zniszcz() {
        Destroy(this.gameObject); 
    }
}

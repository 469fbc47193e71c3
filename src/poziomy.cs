using UnityEngine;

/// <summary>
/// Points of the current level. przeciwnikCtrl calls dodajPunkt through
/// globalData.dane.funkcjaPoziomow on every kill.
/// </summary>
public class poziomy : MonoBehaviour {

	void Start () {
		// Registers itself when the level starts, and the level's points start from zero like the
		// spawn counters in instalujDane.
		globalData.dane.funkcjaPoziomow = this;
		globalData.dane.liczbaPunktow = 0;
	}

	public void dodajPunkt(){
		globalData.dane.liczbaPunktow++;
		// Only the kill that reaches liczbaPkt finishes the level: the next level is stored and
		// the level ends through instalujDane the way a game over does (fade, scene 0 after 2 s).
		if (globalData.dane.liczbaPunktow == globalData.dane.gameCtrl.liczbaPkt) {
			PlayerPrefs.SetInt ("lvl", PlayerPrefs.GetInt ("lvl") + 1);
			globalData.dane.koniecGryAnim.Play ("sciemniaObraz");
			globalData.dane.gameCtrl.koniecGryLvl ();
		}
	}
}

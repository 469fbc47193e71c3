/*
 * On first run, switches the tutorial toggle on; changeTutData saves its state into the tutorial
 * pref.
 */
using UnityEngine;
using UnityEngine.UI;

public class showTutorial : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(!PlayerPrefs.HasKey("firstRunTutorial")){
			PlayerPrefs.SetInt("firstRunTutorial",1);
			GetComponent<UnityEngine.UI.Toggle>().isOn = true;
			PlayerPrefs.SetInt("tutorial",0);
		}
	}
	
	public void changeTutData(){
		// Stored inverted: on saves 0, off saves 1.
		if(GetComponent<UnityEngine.UI.Toggle>().isOn){
			print ("wlacz");
			PlayerPrefs.SetInt("tutorial",0);
		}else{
			print ("wylacz");
			PlayerPrefs.SetInt("tutorial",1);
		}
	}
}

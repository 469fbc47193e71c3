using UnityEngine;
using System.Collections;
using System.Linq;

public class regenerateFoodOrWater : MonoBehaviour {

    public GameObject roslinaPodzielona;
    GameObject div;
    void OnTriggerEnter(Collider coll){

		if(coll.tag=="Player" && transform.tag=="food"){

			if(transform.name.Contains("Meat")){

				// Removing the collider stops the trigger firing again during the half-second
				// before destruction.
				Destroy(GetComponent<BoxCollider>());
				GetComponent<AudioSource>().Play();

				// A missing foodCount key reads as 0, so the first meat stores 1.
				PlayerPrefs.SetInt ("foodCount", PlayerPrefs.GetInt ("foodCount") + 1);
				fireplaceCtrl.getInstace.refreshFoodCount ();


				if(!transform.name.Contains("Meat"))
					StartCoroutine("respawn");
				else
					Invoke ("destroyThis", 0.5f);
			}else if(transform.name.Contains("owoc")){

                //FirstOrDefault finds the first element that matches
                //the provided conditions. If none is found, null is returned
                // the below code looks for the first fruit name contained in this object's name
				string[] fruitList = new string[]{ "banan", "gruszka", "jablko", "kiwi", "pomarancz", "sliwka" };
				// Matches follow list order, so the first listed fruit contained in the name wins.
				string pFruitEaten = fruitList.FirstOrDefault(s => transform.name.Contains(s));
                //we check that we have found a fruit
				if(pFruitEaten!=null)
                    //we increment it's value in player prefs
					PlayerPrefs.SetInt (pFruitEaten, PlayerPrefs.GetInt (pFruitEaten, 0) + 1);
				Destroy(GetComponent<BoxCollider>());
				GetComponent<AudioSource>().Play();
				// The integer overload excludes the maximum, so this adds 5 to 9.
				eatingAndDrinking.getInstance.foodAmount += Random.Range(5,10);
				eatingAndDrinking.getInstance.foodAmount = Mathf.Clamp(eatingAndDrinking.getInstance.foodAmount,0,100);
				// The delay leaves the eating sound time to play before the object goes.
				Invoke ("destroyThis", 0.5f);
			}else{
				// The divided plant is created once as a child and only reactivated on later
				// touches.
				if(div==null)
					div = Instantiate(roslinaPodzielona,transform.position,Quaternion.identity,transform);
				else
					div.SetActive(true);

				GetComponent<MeshRenderer>().enabled = false;
			}


		}
	}

	void destroyThis(){
		Destroy (this.gameObject);
	}

	void OnTriggerStay(Collider coll){
		if(coll.tag=="Player" && transform.tag=="water"){
			// Refills 5 units per second, so going from 0 to 100 takes 20 seconds.
			eatingAndDrinking.getInstance.waterAmount += 5f * Time.deltaTime;
			eatingAndDrinking.getInstance.waterAmount = Mathf.Clamp(eatingAndDrinking.getInstance.waterAmount,0,100);
		}
	}

	IEnumerator respawn(){
		GetComponent<SphereCollider>().enabled = false;
        //wait 60 seconds
		yield return new WaitForSeconds(60f);
        //enable the collider and mesh render
        GetComponent<SphereCollider>().enabled = true;
		GetComponent<MeshRenderer>().enabled = true;
	}
}

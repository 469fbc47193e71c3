/*
 * Forty seconds after start, spawns an enemy from Resources with an 81% chance and then destroys
 * this spawner. Random.Range(0, 100) yields 0 to 99, and 0 to 80 is 81 values.
 */
using UnityEngine;
using System.Collections;

public class createDino : MonoBehaviour {

	IEnumerator Start(){
		yield return new WaitForSeconds(40);
		if ( Random.Range (0, 100) <= 80 ){
			GameObject dino;
			dino = Instantiate(Resources.Load<GameObject>("enemy 1 3"), transform.position
			                                          , Quaternion.identity);
			dino.transform.localScale = Vector3.one;
			dino.GetComponent<enemyCtrlSingle>().createEgg = false;
			dino.GetComponent<enemyCtrlSingle>().enabled = false;
			dino.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
			dino.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 7.0f;
			// The agent and controller stay disabled for 0.1 s after the spawn, then are switched
			// back on.
			yield return new WaitForSeconds(0.1f);
			dino.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
			dino.GetComponent<enemyCtrlSingle>().enabled = true;
		}
		Destroy(gameObject);
	}

}

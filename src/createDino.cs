using UnityEngine;
using System.Collections;

public class createDino : MonoBehaviour {

	IEnumerator Start(){
		yield return new WaitForSeconds(40);
		// Integer Range excludes 100, so 81 of the 100 values pass, an 81% spawn chance.
		if ( Random.Range (0, 100) <= 80 ){
			GameObject prefab;
			prefab = Instantiate(Resources.Load<GameObject>("enemy 1 3"), transform.position
			                                          , Quaternion.identity);
			prefab.transform.localScale = Vector3.one;
			prefab.GetComponent<enemyCtrlSingle>().createEgg = false;
			prefab.GetComponent<enemyCtrlSingle>().enabled = false;
			prefab.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
			prefab.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 7.0f;
			yield return new WaitForSeconds(0.1f);
			prefab.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
			prefab.GetComponent<enemyCtrlSingle>().enabled = true;
		}
		// Runs whether or not a dinosaur spawned, so each spawner acts only once.
		Destroy(gameObject);
	}

}

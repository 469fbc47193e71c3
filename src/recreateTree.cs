/*
 * Spawns a random tree here under the same parent, then destroys itself.
 */
using UnityEngine;

public class recreateTree : MonoBehaviour {
	public itemsToCreate trees;
	public void createTree(){
		Instantiate(trees.trees[Random.Range(0,trees.trees.Length)],transform.position,Quaternion.identity,transform.parent);
		Destroy(this.gameObject);
	}
}

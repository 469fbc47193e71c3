using UnityEngine;
using System.Collections;

public class roslinaCtrl : MonoBehaviour {
	public GameObject[] trees;
	TextMesh tMesh;
	IEnumerator Start () {
        //a random tree from the trees list is instantiated just below this point
        GameObject tree = Instantiate(trees[Random.Range(0,trees.Length)],new Vector3(transform.position.x,transform.position.y-1.25f,transform.position.z),Quaternion.identity);
		//growth step is a fifth of the tree's scale
        float growthStep = tree.transform.localScale.x/5f;
        Vector3 realScale = tree.transform.localScale;
		//set tree's scale to 0
		tree.transform.localScale = Vector3.zero;

        // while the tree is smaller than its full size, add to it's local scale
        while (tree.transform.localScale.x < realScale.x)
        {
            // The wait comes first, so the tree stays invisible for 20 seconds.
            yield return new WaitForSeconds(20);

            // Every axis gets the same step, so the grown tree ends with uniform scale.
            tree.transform.localScale += Vector3.one*growthStep;
		}
        //destroy this spawner
		Destroy(this.gameObject);
	}
}

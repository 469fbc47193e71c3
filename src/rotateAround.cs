using UnityEngine;
using System.Collections;

public class rotateAround : MonoBehaviour {

	IEnumerator Start () {
        //wait one second
		yield return new WaitForSeconds(1);
		// The box collider only becomes active one second after spawning.
		GetComponent<BoxCollider>().enabled = true;
	}

	void Update () {
        //spin the object around its own vertical axis
		transform.RotateAround(transform.position,Vector3.up,180*Time.deltaTime);
	}
}

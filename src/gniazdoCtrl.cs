/*
 * Shows the first child while an object tagged "Player" is inside this trigger, and hides it when
 * that object leaves.
 */
using UnityEngine;

public class gniazdoCtrl : MonoBehaviour
{
	private void OnTriggerEnter(Collider coll)
	{
		if (coll.tag == "Player")
		{
			base.transform.GetChild(0).gameObject.SetActive(true);
		}
	}

	private void OnTriggerExit(Collider coll)
	{
		if (coll.tag == "Player")
		{
			base.transform.GetChild(0).gameObject.SetActive(false);
		}
	}
}

/*
 * Sets the Text on this object to the application's product name at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class getTitle : MonoBehaviour
{
	private void Start()
	{
		base.transform.GetComponent<Text>().text = Application.productName;
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// A rock (layer 14). strzelajZbroni starts uderz by name on every strike.
/// </summary>
public class skalaCtrl : MonoBehaviour {

	// Each strike drops one stone pickup where the rock was hit; zbierzItem picks it up.
	IEnumerator uderz(Vector3 hitPoint){
		Instantiate (Resources.Load ("szescianyDoZebrania/item_kamien_klocek"), hitPoint, Quaternion.identity);
		yield break;
	}
}

using UnityEngine;

/// <summary>
/// Shows a block's detail (the MeshRenderer of child 0) only while the player's camera is near;
/// switched off, it leaves the renderer as it is.
/// </summary>
public class przyblizSzescian : MonoBehaviour {

	MeshRenderer szczegoly;
	float odleglosc = 30f;

	void Start () {
		szczegoly = transform.GetChild (0).GetComponent<MeshRenderer> ();
	}

	void Update () {
		szczegoly.enabled = Vector3.Distance (transform.position, Camera.main.transform.position) <= odleglosc;
	}
}

using UnityEngine;

/// <summary>
/// The rotate panel (globalData.dane.obrotItemu) that tworzenieSwiata or tworzenieSwiataMulti
/// shows after placing an "obrot" item. Its buttons call obroc and zatwierdz.
/// </summary>
public class obrotItemuCtrl : MonoBehaviour {

	public void obroc(){
		Transform item = globalData.dane.stworzonyItem.transform;
		item.RotateAround (item.position, Vector3.up, 90f);
	}

	// Confirming spends the item, which the builder left for this panel, and hides the panel
	// so building goes on.
	public void zatwierdz(){
		globalData.dane.ldi.aktualnij ();
		globalData.dane.obrotItemu.SetActive (false);
	}
}

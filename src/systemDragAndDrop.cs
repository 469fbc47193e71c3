/*
 * Lets a UI item be dragged while globalData.dane.moznaPrzeciagac is true. OnBeginDrag records the
 * item's slot, moves the item under the root and publishes it in
 * globalData.dane.przeciaganyObiekt. OnDrag follows the pointer, and OnEndDrag puts the item back
 * into the recorded slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class systemDragAndDrop : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	/// <summary>
	/// Slot the item started in; OnEndDrag returns the item there.
	/// </summary>
	private GameObject poprzedniSlot;
	private GameObject mojChild;
	private Vector3 poczatkowaPozycja;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if(globalData.dane.moznaPrzeciagac == true){
			// Tells craftingSystem whether the dragged item came from the crafting grid or the
			// output slot.
			if(this.lastParentWasOutputOrCrafing()) //jeżeli ostatni tata to był output lub crafting
				craftingSystem.getInstance.lastParent = true;
			else
				craftingSystem.getInstance.lastParent = false;
            
            this.poprzedniSlot = this.transform.parent.gameObject;
            globalData.dane.przeciaganyObiekt = this.gameObject;
            globalData.dane.przeciaganyObiekt.transform.SetParent(this.transform.root); // przenieś do centrum

            // With raycasts off, the slots under the dragged item can receive pointer events
            // during the drag; OnEndDrag turns them back on.
            this.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }
}

    public void OnDrag(PointerEventData eventData)
    {
        if(globalData.dane.moznaPrzeciagac == true){
            //przesuwaj wg myszy           
            globalData.dane.przeciaganyObiekt.transform.position = new Vector3(eventData.position.x,eventData.position.y);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if(globalData.dane.przeciaganyObiekt != null){
            if(globalData.dane.moznaPrzeciagac == true){
                // The item always returns to its starting slot and is centred there by the zeroed
                // local position.
                globalData.dane.przeciaganyObiekt.transform.SetParent(this.poprzedniSlot.transform); // przypisz ojcu poprzedniego taty
                globalData.dane.przeciaganyObiekt.transform.localPosition = Vector3.zero;

                this.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
        }
    }

	/// <summary>
	/// Relies on a fixed hierarchy: at least four ancestors above the item, and a second child of
	/// the third ancestor; the names "crafting" and "output" decide the result.
	/// </summary>
	private bool lastParentWasOutputOrCrafing(){ //czy poprzedni tata to output lub crafting
		if(this.transform.parent.parent.parent.parent.name == "crafting") //crafting
			return true;
		if(this.transform.parent.parent.parent.GetChild(1).name == "output")
			return true; //jeżeli output

		return false;
	}
}

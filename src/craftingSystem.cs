/*
 * Matches the items placed in the crafting slots against recipes encoded in prefab names under
 * Resources/items. It shows the first match in the output slot. Start must run before
 * updateAndCheck, because it fills slots and allItems. updateAndCheck then splits each prefab name
 * on commas into temp, and checkForItem compares that with the names of the occupied slots.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class craftingSystem : MonoBehaviour {

	public Transform[] slots;
	public Transform itemOutput;
	public Transform[] allItems;
	public string[] temp;
	public string[] currentValue;
	public static craftingSystem getInstance;
	[HideInInspector]
	public bool lastParent;


	void Start(){
		getInstance = this;
		slots = new Transform[transform.GetChild(0).childCount];
		allItems = Resources.LoadAll<Transform>("items");

		for ( int i = 0; i < transform.GetChild(0).childCount; i++ ){
			slots[i] = transform.GetChild(0).GetChild(i).GetChild(0);
		}
	}

	public void updateAndCheck(){	

		if ( itemOutput.childCount > 0 )
			Destroy(itemOutput.GetChild(0).gameObject);

		for ( int i = 0; i < allItems.Length; i++ ){
			temp = allItems[i].name.Split(new char[1] {','});

			if ( checkForItem() ){
				Transform t = Instantiate( allItems[i], itemOutput );
				Destroy(t.GetChild (1).GetComponent<Text>() );

				// Strips the last 7 characters, the "(Clone)" suffix that Instantiate appends.
				t.name = t.name.Remove(t.name.Length - 7, 7);

				break;
			}

		}

	}

	private bool checkForItem(){

		currentValue = new string[slots.Length];

		for ( int i = 0; i < slots.Length; i++){
			if ( slots[i].childCount > 0 && slots[i].GetChild(0).childCount > 0 ){
				currentValue[i] = slots[i].GetChild(0).GetChild(0).name;
			}
		}

		// Empty slots are dropped and both arrays are sorted, so placement does not matter: items
		// a and b in any two slots match a recipe named "b,a".
		currentValue = currentValue.Where(x => x != null).ToArray();
		Array.Sort(temp);
		Array.Sort(currentValue);

		if ( temp.Length != currentValue.Length ){
			return false;
		}

		if ( temp.SequenceEqual(currentValue) ){
			return true;
		}

		return false;

	}

	public void clearAllSlots(){

		for ( int i = 0; i < slots.Length; i++ ){
			if ( slots[i].childCount > 0 && slots[i].GetChild(0).childCount > 0 ){
				Destroy(slots[i].GetChild(0).gameObject);
			}
		}

	}

}

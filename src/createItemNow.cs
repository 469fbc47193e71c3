/*
 * On a button click, reads the item names in the first child of the parent. It checks the stock
 * saved in PlayerPrefs and, if there is enough, deducts it and adds one to a key built from those
 * names. It then starts the game controller's zaktualizujItemy coroutine by name.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;

public class createItemNow : MonoBehaviour {

	public string[] items;
	public string[] deski;
	public string[] kamienie;
	private Button btn;
	
	void Start(){
		btn = GetComponent<Button>();
		btn.onClick.AddListener(checkForItem);
	}

	void checkForItem(){
		Transform placeItems = transform.parent.GetChild(0);
		items = new string[placeItems.childCount];
		for ( int i = 0; i < placeItems.childCount; i++){
			// An entry whose item is named "null" stays null and is filtered out below, so empty
			// cells don't count.
			if ( placeItems.GetChild(i).GetChild(0).name != "null" ){
				items[i] = placeItems.GetChild(i).GetChild(0).name;
			}
		}
		items = Array.FindAll<string>(items, x => x != null);
		int iloscDesek = 0;
		int iloscKamieni = 0;
		int iloscItemow = 0;
		for ( int i = 0; i < items.Length; i++){
			// An item named "0" is charged to item_deska_klocek_count, and one named "1" to
			// item_kamien_klocek_count.
			if ( items[i] == "0" ){
				iloscDesek++;
			}
			else if ( items[i] == "1" ){
				iloscKamieni++;
			}
		}

		if ( PlayerPrefs.GetInt("item_deska_klocek_count") >= iloscDesek &&
		    PlayerPrefs.GetInt("item_kamien_klocek_count") >= iloscKamieni &&
		    PlayerPrefs.GetInt("0,0,0,0_count") >= iloscItemow ){

			PlayerPrefs.SetInt("item_deska_klocek_count", 
			                   PlayerPrefs.GetInt("item_deska_klocek_count") - iloscDesek);
			// A count that reaches zero or less is deleted instead of being kept as 0.
			if ( PlayerPrefs.GetInt("item_deska_klocek_count") <= 0 )
				PlayerPrefs.DeleteKey("item_deska_klocek_count");
			PlayerPrefs.SetInt("item_kamien_klocek_count", 
			                   PlayerPrefs.GetInt("item_kamien_klocek_count") - iloscKamieni);
			if ( PlayerPrefs.GetInt("item_kamien_klocek_count") <= 0 )
				PlayerPrefs.DeleteKey("item_kamien_klocek_count");
			PlayerPrefs.SetInt("0,0,0,0_count", 
			                   PlayerPrefs.GetInt("0,0,0,0_count") - iloscItemow);
			if ( PlayerPrefs.GetInt("0,0,0,0_count") <= 0 )
				PlayerPrefs.DeleteKey("0,0,0,0_count");
			StringBuilder itemName = new StringBuilder();
			// Example: items 0, 1, 0 give the key "0,1,0_count", and a single item 1 gives
			// "1_count".
			for ( int i = 0; i < items.Length; i++ ){
				itemName.Append( items[i] );
				if ( i + 1 < items.Length ){
					itemName.Append(",");
				}
				else {
					itemName.Append("_count");
				}
			}
			PlayerPrefs.SetInt(itemName.ToString(), PlayerPrefs.GetInt(itemName.ToString()) + 1);
			globalData.dane.gameCtrl.StartCoroutine("zaktualizujItemy");
		}   
	}

}

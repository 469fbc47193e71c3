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
			// A slot whose child is named "null" counts as empty; its entry stays null and is
			// dropped below.
			if ( placeItems.GetChild(i).GetChild(0).name != "null" ){
				items[i] = placeItems.GetChild(i).GetChild(0).name;
			}
		}
		items = Array.FindAll<string>(items, x => x != null);
		int numerDeski = 0;
		int numerKamienia = 0;
		int numerItemu = 0;
		for ( int i = 0; i < items.Length; i++){
			// Slot name "0" draws on the deska stock, and "1" on the kamien stock.
			if ( items[i] == "0" ){
				numerDeski++;
			}
			else if ( items[i] == "1" ){
				numerKamienia++;
			}
		}

		// Missing keys read as 0, so an ingredient with no stored count blocks crafting whenever
		// the grid uses it.
		if ( PlayerPrefs.GetInt("item_deska_klocek_count") >= numerDeski &&
		    PlayerPrefs.GetInt("item_kamien_klocek_count") >= numerKamienia &&
		    PlayerPrefs.GetInt("0,0,0,0_count") >= numerItemu ){

			PlayerPrefs.SetInt("item_deska_klocek_count", 
			                   PlayerPrefs.GetInt("item_deska_klocek_count") - numerDeski);
			if ( PlayerPrefs.GetInt("item_deska_klocek_count") <= 0 )
				PlayerPrefs.DeleteKey("item_deska_klocek_count");
			PlayerPrefs.SetInt("item_kamien_klocek_count", 
			                   PlayerPrefs.GetInt("item_kamien_klocek_count") - numerKamienia);
			if ( PlayerPrefs.GetInt("item_kamien_klocek_count") <= 0 )
				PlayerPrefs.DeleteKey("item_kamien_klocek_count");
			PlayerPrefs.SetInt("0,0,0,0_count", 
			                   PlayerPrefs.GetInt("0,0,0,0_count") - numerItemu);
			if ( PlayerPrefs.GetInt("0,0,0,0_count") <= 0 )
				PlayerPrefs.DeleteKey("0,0,0,0_count");
			// The key is the slot names in grid order, comma-joined, plus "_count": "0","1","0"
			// gives "0,1,0_count". Unlike craftingSystem, order is not sorted here.
			StringBuilder itemName = new StringBuilder();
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

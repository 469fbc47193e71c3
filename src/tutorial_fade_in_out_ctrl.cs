/*
 * Fades a tutorial step panel's CanvasGroup in at about one alpha unit per second, waits for a
 * mouse click or a condition chosen by currentProgress, then fades out twice as fast. It then
 * marks progressData[currentProgress] as done and has tutorialCtrl run progressUpdated. Steps 9
 * and 11 start polling coroutines over the lower inventory table, which set the flags Start waits
 * on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class tutorial_fade_in_out_ctrl : MonoBehaviour
{
	public int currentProgress;
	bool isPlankInLowerTable;

	bool isPlanksSelected;
	IEnumerator Start ()
	{
		CanvasGroup group = transform.GetComponent<CanvasGroup> ();
		group.alpha = 0;
		//fade-in
		while (group.alpha < 1) 
		{
			group.alpha += 1 * Time.deltaTime;

			yield return null;
		}

		//the moment this canvas group will be fully visible - show fullscreen button
		if (currentProgress == 8) 
		{
			// Step 8 makes the inventory button clickable only once the panel is fully visible.
			tutorialCtrl.getInstance.tabelaInwentarza.GetComponent<Button> ().interactable = true;
		}

		// Steps 9 to 11 go on without a click; every other step needs a left or right mouse press.
		yield return new WaitUntil ((()=>Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown (1) || currentProgress == 9 || currentProgress == 10 || currentProgress == 11));

		if(currentProgress == 8)
		{
			yield return new WaitUntil (() => tutorialCtrl.getInstance.wholeTable.gameObject.activeInHierarchy == true);
			tutorialCtrl.getInstance.tabelaInwentarza.SetParent (mainCharacterCtrl.getInstance.UIGry.transform);
		}

		if (currentProgress == 9)
		{
			StartCoroutine ("checkLowerTable");
			yield return new WaitUntil (() => isPlankInLowerTable == true);
				
		}

		if(currentProgress == 10)
		{
			StartCoroutine ("checkLowerTable");
			// Step 10 waits for the table to be closed again before reparenting it.
			yield return new WaitUntil (() => !tutorialCtrl.getInstance.wholeTable.gameObject.activeInHierarchy);
			tutorialCtrl.getInstance.tabelaInwentarza.SetParent (mainCharacterCtrl.getInstance.UIGry.transform);

		}

		if (currentProgress == 11)
		{
			StartCoroutine ("checkForPlankSelected");
			yield return new WaitUntil (() => isPlanksSelected == true);				
		}

		if (currentProgress == 24)
		{
			// Steps 24 and 25 wait for their condition only after the click.
			yield return new WaitUntil (() => tutorialCtrl.getInstance.food.GetChild(0).GetChild(1).gameObject.activeInHierarchy == true);				
		}

		if (currentProgress == 25)
		{
			yield return new WaitUntil (() => PlayerPrefs.GetInt("foodCount") == 0);				
		}
		//fade-out
		while (group.alpha > 0) 
		{
			group.alpha -= 2 * Time.deltaTime;

			yield return null;
		}
			
		// currentProgress must be a valid index into progressData.
		tutorialCtrl.getInstance.progressData [currentProgress] = true;
		tutorialCtrl.getInstance.StartCoroutine ("progressUpdated");
	}

	IEnumerator checkLowerTable ()
	{
		// Each slot's first child holds its contents, and the check below inspects that child's
		// second child, so empty slots are skipped.
		Transform table = tutorialCtrl.getInstance.downTable.GetChild (0).GetChild (0);

		while (!isPlankInLowerTable) 
		{

			// The loop yields after every slot and again for each filled one, so a full scan of 10
			// slots takes at least 10 frames.
			for(int i = 0; i < table.childCount; i++)
			{
				if (table.GetChild (i).GetChild (0).childCount > 1) 
				{
					if(table.GetChild (i).GetChild (0).GetChild (1).name == "item_deska_klocek")
						isPlankInLowerTable = true;

					yield return null;
				}

				yield return null;
			}

			yield return null;
		}
	}

	IEnumerator checkForPlankSelected ()
	{
		Transform table = tutorialCtrl.getInstance.downTable.GetChild (0).GetChild (0);

		while (!isPlanksSelected) 
		{

			for(int i = 0; i < table.childCount; i++)
			{
				if (table.GetChild (i).GetChild (0).childCount > 1) 
				{
					// A slot counts only if it holds the plank item and its Toggle is on.
					if(table.GetChild (i).GetChild (0).GetChild (1).name == "item_deska_klocek" && 
						table.GetChild(i).GetComponent<Toggle>().isOn)
						isPlanksSelected = true;

					yield return null;
				}

				yield return null;
			}

			yield return null;
		}
	}
}

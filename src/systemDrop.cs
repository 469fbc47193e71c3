/*
 * Handles drops onto an inventory or crafting slot while dragging is allowed, choosing what to do
 * from the name of the slot's grandparent (strona_1, strona_2, wszystkieItemy, tabela_crafting)
 * and from tags. The dragged object is shared through globalData.dane.przeciaganyObiekt, and item
 * counts live in PlayerPrefs under the item's tag or name plus "_count". OnDrop either raises an
 * existing stack's counter and destroys the dragged object, hands off to ustaw to merge into or
 * create a stack in tabelaItemow2 or tabelaItemowDolna, or calls setItem to park the object in
 * this slot. Crafting drops place a copy without a counter and take one unit from stock.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class systemDrop : MonoBehaviour, IDropHandler
{
    /// <summary>
    /// Unity's EventSystem calls this when a dragged pointer is released over this slot, and
    /// nothing happens unless globalData.dane.moznaPrzeciagac is true.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        if (globalData.dane.moznaPrzeciagac)
        {
            // The drop goes on only when the slot holds at most one child, so a slot with an item
            // plus anything else ignores it.
            if (transform.childCount == 0 || transform.childCount == 1 || transform.GetChild(0).name == "Checkmark" && transform.childCount == 1)
            {



                //DLA ZAKŁADKI KLOCKI =========================================================================================================================================================
                if (globalData.dane.przeciaganyObiekt.tag.Contains("klocek") && transform.parent.parent.name == "strona_2")
                {
                    // On the blocks page (strona_2) with a klocek-tagged object, an occupied slot
                    // whose child has the same name merges the drop, and an empty slot hands off
                    // to ustaw. An occupied slot with a different name leaves the drop unhandled.
                    if (transform.childCount > 0) //sprawdzanie czy jest cos w slocie
                    {
                        if (transform.GetChild(0).name == globalData.dane.przeciaganyObiekt.transform.name) //sprawdzanie czy to ten sam klocek
                        {
                            // Merging adds one to the stored count and shows it on the stack's
                            // counter, its child 1 Text. For example, a stored count of 3 becomes
                            // 4 and the label reads "4".
                            int licznik = PlayerPrefs.GetInt(globalData.dane.przeciaganyObiekt.name + "_count") + 1;
                            transform.GetChild(0).GetChild(1).GetComponent<Text>().text = licznik.ToString();
                            PlayerPrefs.SetInt(globalData.dane.przeciaganyObiekt.name + "_count", licznik);
                            // ustawBron is run again with the current weapon name after each count
                            // change. The dragged object is then discarded, since its unit is now
                            // counted in the stack.
                            globalData.dane.gameCtrl.ustawBron(globalData.dane.nazwaAktualnejBroni);
                            Destroy(globalData.dane.przeciaganyObiekt);
                        }
                    }
                    else
                    {
                        ustaw();
                    }
                }


                //DLA ZAKŁADKI INNE =========================================================================================================================================================
                else if (!globalData.dane.przeciaganyObiekt.tag.Contains("klocek") && transform.parent.parent.name == "strona_1")
                {
                    // The other page (strona_1) takes only non-klocek objects and just parks them
                    // in this slot.
                    setItem();
                }



                //DLA ZAKŁADKI WSZYSTKIE =========================================================================================================================================================
                else if (transform.parent.parent.name == "wszystkieItemy" && transform.tag != "Untagged")
                {
                    // The all-items list uses the same merge-or-ustaw logic as the blocks page,
                    // but only for tagged slots. Untagged slots there go to the last branch.
                    if (transform.childCount > 0) //sprawdzanie czy jest cos w slocie
                    {
                        if (transform.GetChild(0).name == globalData.dane.przeciaganyObiekt.transform.name) //sprawdzanie czy to ten sam klocek
                        {
                            int licznik = PlayerPrefs.GetInt(globalData.dane.przeciaganyObiekt.name + "_count") + 1;
                            transform.GetChild(0).GetChild(1).GetComponent<Text>().text = licznik.ToString();
                            PlayerPrefs.SetInt(globalData.dane.przeciaganyObiekt.name + "_count", licznik);
                            globalData.dane.gameCtrl.ustawBron(globalData.dane.nazwaAktualnejBroni);
                            Destroy(globalData.dane.przeciaganyObiekt);
                        }
                    }
                    else
                    {
                        ustaw();
                    }
                }


                //DLA TABELI CRAFTINGU =========================================================================================================================================================
                else if (transform.parent.parent.name == "tabela_crafting")
                {
                    // Only a dragged inventory stack has more than one child, with child 1 being
                    // its counter Text. Crafting copies lose both children below, so dropping one
                    // of those here skips the bookkeeping and only runs ustawBron.
                    if (globalData.dane.przeciaganyObiekt.transform.childCount > 1) //odjecie z licznika
                    {
                        int licznik = 0;
                        if (globalData.dane.przeciaganyObiekt.tag != "Untagged")
                        {
                            // Klocki are counted by tag and other items by name, and one unit is
                            // taken from stock, so 2 becomes 1.
                            licznik = PlayerPrefs.GetInt(globalData.dane.przeciaganyObiekt.tag + "_count") - 1;
                            PlayerPrefs.SetInt(globalData.dane.przeciaganyObiekt.transform.tag + "_count", licznik);
                        }
                        else
                        {
                            licznik = PlayerPrefs.GetInt(globalData.dane.przeciaganyObiekt.name + "_count") - 1;
                            PlayerPrefs.SetInt(globalData.dane.przeciaganyObiekt.transform.name + "_count", licznik);
                        }
                        globalData.dane.przeciaganyObiekt.transform.GetChild(1).GetComponent<Text>().text = licznik.ToString();



                        // A copy of the stack goes into this crafting slot. Instantiate appends
                        // "(Clone)", 7 characters, to the name, which is cut off so the name
                        // matches the stock key again. The copy's first two children are destroyed
                        // so it carries no counter.
                        GameObject przedmiotTMP = Instantiate(globalData.dane.przeciaganyObiekt, eventData.position, Quaternion.identity);
                        przedmiotTMP.transform.SetParent(transform);
                        przedmiotTMP.name = przedmiotTMP.name.Remove(przedmiotTMP.name.Length - 7, 7);
                        Destroy(przedmiotTMP.transform.GetChild(0).gameObject);
                        Destroy(przedmiotTMP.transform.GetChild(1).gameObject);
                        przedmiotTMP.transform.localPosition = Vector3.zero;
                        // Raycasts are turned back on for the copy so it receives pointer events
                        // and can be dragged out again.
                        przedmiotTMP.GetComponent<CanvasGroup>().blocksRaycasts = true;

                        if (licznik <= 0) //jezeli na ekwipunku nie ma juz wiecej tego itemu
                        {
                            // When stock reaches zero, the stack object is removed along with its
                            // PlayerPrefs key. Destroy takes effect at the end of the frame, so
                            // its tag and name can still be read on the next lines.
                            Destroy(globalData.dane.przeciaganyObiekt);

                            if (globalData.dane.przeciaganyObiekt.tag != "Untagged")
                                PlayerPrefs.DeleteKey(globalData.dane.przeciaganyObiekt.transform.tag + "_count");
                            else
                                PlayerPrefs.DeleteKey(globalData.dane.przeciaganyObiekt.transform.name + "_count");
                        }


                        // updateAndCheck on the craftingSystem three levels up is invoked by name
                        // 0.1 s later, so it runs after this frame's Destroy calls have taken
                        // effect.
                        transform.parent.parent.parent.GetComponent<craftingSystem>().Invoke("updateAndCheck", 0.1f); //update tabeli craftingu
                    }
                    globalData.dane.gameCtrl.ustawBron(globalData.dane.nazwaAktualnejBroni);
                }






                //DLA ULEPSZEN +++++++++++++++++++++++++++++++++++++++++++++++++++++
                else if (transform.parent.parent.name == "strona_2" && transform.tag == "Untagged")
                {
                    // For an Untagged slot on the blocks page while craftingSystem.lastParent is
                    // set, the dragged object goes back to inventory. The code first looks for a
                    // stack with the same name in tabelaItemow2, then in tabelaItemowDolna, and
                    // otherwise creates a new stack.
                    if (craftingSystem.getInstance.lastParent) //jako parent ustawiony jest wszystkie itemy
                    {
                        for (int i = 0; i < globalData.dane.tabelaItemow2.childCount; i++) //klocki w paterze od craftingu
                        {
                            // Each row's child 0 is the slot. In tabelaItemow2 the stack is the
                            // slot's child 0, while in tabelaItemowDolna below it is child 1.
                            Transform slot = globalData.dane.tabelaItemow2.GetChild(i).GetChild(0);
                            if (slot.childCount > 0 && slot.GetChild(0).name == globalData.dane.przeciaganyObiekt.name)
                            {
                                int licznik = PlayerPrefs.GetInt(globalData.dane.przeciaganyObiekt.name + "_count") + 1;
                                slot.GetChild(0).GetChild(1).GetComponent<Text>().text = licznik.ToString();
                                PlayerPrefs.SetInt(globalData.dane.przeciaganyObiekt.name + "_count", licznik);
                                globalData.dane.gameCtrl.ustawBron(globalData.dane.nazwaAktualnejBroni);

                                // A dragged object with more than one child makes the crafting
                                // system run clearAllSlots before the object is destroyed. The
                                // return then skips setItem.
                                if (globalData.dane.przeciaganyObiekt.transform.childCount > 1) //update craftingu
                                {
                                    craftingSystem.getInstance.clearAllSlots();
                                }
                                Destroy(globalData.dane.przeciaganyObiekt);
                                return;
                            }
                        }



                        for (int i = 0; i < globalData.dane.tabelaItemowDolna.childCount; i++) //wszystkie od craftingu
                        {
                            Transform slot = globalData.dane.tabelaItemowDolna.GetChild(i).GetChild(0);
                            if (slot.childCount > 1 && slot.GetChild(1).name == globalData.dane.przeciaganyObiekt.name)
                            {
                                int licznik = PlayerPrefs.GetInt(globalData.dane.przeciaganyObiekt.name + "_count") + 1;
                                slot.GetChild(1).GetChild(1).GetComponent<Text>().text = licznik.ToString();
                                PlayerPrefs.SetInt(globalData.dane.przeciaganyObiekt.name + "_count", licznik);

                                if (globalData.dane.przeciaganyObiekt.transform.childCount > 1) //update craftingu
                                {
                                    craftingSystem.getInstance.clearAllSlots();
                                }
                                Destroy(globalData.dane.przeciaganyObiekt);
                                return;
                            }
                        }

                        // When no stack is found, the count starts at 1 and a fresh prefab from
                        // Resources/items/<name> is placed at scale 2 in the first empty
                        // tabelaItemow2 slot.
                        PlayerPrefs.SetInt(globalData.dane.przeciaganyObiekt.name + "_count", 1);
                        globalData.dane.gameCtrl.ustawBron(globalData.dane.nazwaAktualnejBroni);
                        GameObject szesciCrafting = Instantiate(Resources.Load("items/" + globalData.dane.przeciaganyObiekt.name), Vector3.zero, Quaternion.identity) as GameObject;
                        szesciCrafting.name = szesciCrafting.name.Remove(szesciCrafting.name.Length - 7, 7); //dodaje z tabeli craftingu na miejsce
                        for (int i = 0; i < globalData.dane.tabelaItemow2.childCount; i++)
                        {
                            if (globalData.dane.tabelaItemow2.GetChild(i).GetChild(0).childCount == 0)
                            {
                                szesciCrafting.transform.parent = globalData.dane.tabelaItemow2.GetChild(i).GetChild(0);
                                szesciCrafting.transform.localPosition = Vector3.zero;
                                szesciCrafting.transform.localScale = new Vector3(2.0f, 2.0f);


                                if (globalData.dane.przeciaganyObiekt.transform.childCount > 1) //update craftingu
                                {
                                    craftingSystem.getInstance.clearAllSlots();
                                }
                                Destroy(globalData.dane.przeciaganyObiekt);
                                break;
                            }
                        }
                    }
                    // setItem runs after the lastParent block unless an earlier return fired, and
                    // it is the only action when lastParent is false.
                    setItem();
                }






                //DLA WSZYSTKIE ITEMY +++++++++++++++++++++++++++++++++++++++++++++++++++++
                else if (transform.parent.parent.name == "wszystkieItemy" && transform.tag == "Untagged" && !craftingSystem.getInstance.lastParent)
                {
                    // For an Untagged slot in the all-items list while lastParent is false, the
                    // object is simply parked here.
                    setItem();
                }
            }
        }
    }



    /// <summary>
    /// Returns a dropped object to inventory. It first looks for a stack with the same tag in
    /// tabelaItemow2 (slot child 0), then in tabelaItemowDolna (slot child 1), adding one to that
    /// tag's count. Failing that, an object with at most one child may get a new stack, and
    /// whatever is left is parked in this slot by setItem.
    /// </summary>
    void ustaw()
    {
        // The crafting table refresh is queued first, 0.1 s out, so it happens whichever way ustaw
        // ends.
        craftingSystem.getInstance.Invoke("updateAndCheck", 0.1f); //update tabeli craftingu

        for (int i = 0; i < globalData.dane.tabelaItemow2.childCount; i++)
        {
            Transform parent = globalData.dane.tabelaItemow2.GetChild(i).GetChild(0);
            // Matching here is by tag, so the PlayerPrefs key is built from the tag too.
            if (parent.childCount > 0 && parent.GetChild(0).tag == globalData.dane.przeciaganyObiekt.tag)
            {
                int licznik = PlayerPrefs.GetInt(globalData.dane.przeciaganyObiekt.tag + "_count") + 1;
                parent.GetChild(0).GetChild(1).GetComponent<Text>().text = licznik.ToString();
                PlayerPrefs.SetInt(globalData.dane.przeciaganyObiekt.tag + "_count", licznik);
                Destroy(globalData.dane.przeciaganyObiekt);
                return;
            }
        }


        for (int i = 0; i < globalData.dane.tabelaItemowDolna.childCount; i++)
        {
            Transform parent = globalData.dane.tabelaItemowDolna.GetChild(i).GetChild(0);
            if (parent.childCount > 1 && parent.GetChild(1).tag == globalData.dane.przeciaganyObiekt.tag)
            {
                int licznik = PlayerPrefs.GetInt(globalData.dane.przeciaganyObiekt.tag + "_count") + 1;
                parent.GetChild(1).GetChild(1).GetComponent<Text>().text = licznik.ToString();
                PlayerPrefs.SetInt(globalData.dane.przeciaganyObiekt.tag + "_count", licznik);
                Destroy(globalData.dane.przeciaganyObiekt);
                return;
            }
        }

        // Only objects with at most one child get a new stack. A full stack with its counter skips
        // this and is parked by setItem.
        if (globalData.dane.przeciaganyObiekt.transform.childCount <= 1)
        {
            if (globalData.dane.przeciaganyObiekt.tag != "Untagged") //jezeli tag nie jest domyslny to oznacza ze jest to klocek
            {
                //stwórz item na dole
                PlayerPrefs.SetInt(globalData.dane.przeciaganyObiekt.tag + "_count", 1);
                // Tagged objects start at a count of 1 and instantiate
                // Resources/szescianyDoTabeli/<tag>, with the 7-character "(Clone)" suffix trimmed
                // from the name.
                GameObject szescian = Instantiate(Resources.Load("szescianyDoTabeli/" + globalData.dane.przeciaganyObiekt.tag), Vector3.zero, Quaternion.identity) as GameObject;
                szescian.name = szescian.name.Remove(szescian.name.Length - 7, 7);

                // Only klocek tags are placed, in the first empty tabelaItemow2 slot at scale 2.
                // Otherwise, or when every slot is full, the copy is destroyed and execution falls
                // through to setItem.
                if (globalData.dane.przeciaganyObiekt.tag.Contains("klocek"))
                {
                    for (int i = 0; i < globalData.dane.tabelaItemow2.childCount; i++)
                    {
                        if (globalData.dane.tabelaItemow2.GetChild(i).GetChild(0).childCount == 0)
                        {
                            szescian.transform.parent = globalData.dane.tabelaItemow2.GetChild(i).GetChild(0);
                            szescian.transform.localPosition = Vector3.zero;
                            szescian.transform.localScale = new Vector3(2.0f, 2.0f);
                            Destroy(globalData.dane.przeciaganyObiekt);
                            return;
                        }
                    }
                }
                Destroy(szescian);
            }
            else
            {
                // Untagged objects are keyed by name, loaded from Resources/items/<name> and
                // placed in the same way.
                PlayerPrefs.SetInt(globalData.dane.przeciaganyObiekt.name + "_count", 1);
                GameObject przedmiot = Instantiate(Resources.Load("items/" + globalData.dane.przeciaganyObiekt.name), Vector3.zero, Quaternion.identity) as GameObject;


                for (int i = 0; i < globalData.dane.tabelaItemow2.childCount; i++)
                {
                    if (globalData.dane.tabelaItemow2.GetChild(i).GetChild(0).childCount == 0)
                    {
                        przedmiot.transform.parent = globalData.dane.tabelaItemow2.GetChild(i).GetChild(0);
                        przedmiot.transform.localPosition = Vector3.zero;
                        przedmiot.transform.localScale = new Vector3(2.0f, 2.0f);
                        Destroy(globalData.dane.przeciaganyObiekt);
                        return;
                    }
                }
                // With no empty slot the copy is discarded, and the dragged object itself stays in
                // this slot through setItem.
                Destroy(przedmiot);
            }
        }
        setItem();
    }






    /// <summary>
    /// Parents the dragged object to this slot, centres it, lets it receive raycasts again and
    /// clears the shared drag reference, so callers must not use przeciaganyObiekt afterwards.
    /// </summary>
    void setItem()
    {

        globalData.dane.przeciaganyObiekt.transform.SetParent(transform);
        globalData.dane.przeciaganyObiekt.transform.localPosition = Vector3.zero;
        globalData.dane.przeciaganyObiekt.GetComponent<CanvasGroup>().blocksRaycasts = true;
        globalData.dane.przeciaganyObiekt = null;
    }
}

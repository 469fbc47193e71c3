/*
 * Pickup that spins in place and, when a Player-tagged collider enters it, adds one item of its
 * tag to the item tables. The count for each tag lives in PlayerPrefs under the tag plus _count.
 * An icon with the same tag is searched for first in tabelaItemow2 for tags containing klocek, or
 * in tabelaItemow otherwise, and then in tabelaItemowDolna; a match gets its count raised. With no
 * match, a new icon from Resources/szescianyDoTabeli goes into the first empty slot. Whenever the
 * item is stored, the pickup is removed 0.16 s later.
 */
using UnityEngine;
using System.Collections.Generic;

public class zbierzItem : MonoBehaviour {

	/// <summary>
	/// Removal after 40 s happens only outside the tutorial and for objects without createDino;
	/// otherwise the pickup waits to be collected.
	/// </summary>
	void Start () {
        if (tutorialCtrl.getInstance == null && this.GetComponent<createDino>()==null)
        {
            Invoke("zniszcz", 40f);
        }
    }

    void Update() {

        // Spins about the vertical axis through its own position at 90 degrees per second, a full
        // turn every 4 s.
        transform.RotateAround(transform.position, Vector3.up, 90 * Time.deltaTime);
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Player") {
            transform.GetComponent<AudioSource>().Play();
            // In these tables a slot's icon is child 0 of the slot's first child, and the icon's
            // child 1 holds the count text.
            if (transform.tag.Contains("klocek"))
            {
                for (int i = 0; i< globalData.dane.tabelaItemow2.childCount; i++)
                {
                    Transform slot = globalData.dane.tabelaItemow2.GetChild(i).GetChild(0);

                    if (slot.childCount > 0)
                    {
                        if (slot.GetChild(0).tag == transform.tag)
                        {
                            // The count comes from PlayerPrefs, not from the label: a stored 4
                            // becomes 5, and the label then shows 5.
                            int ilosc = PlayerPrefs.GetInt(transform.tag + "_count") + 1;
                            slot.GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Text>().text = ilosc.ToString();
                            PlayerPrefs.SetInt(transform.tag + "_count", ilosc);
                            Invoke("zniszcz", 0.16f);
                            return;
                        }
                    }
                }
            }
            else {
                for (int i = 0; i < globalData.dane.tabelaItemow.childCount; i++)
                {
                    Transform slot = globalData.dane.tabelaItemow.GetChild(i).GetChild(0);

                    if (slot.childCount > 0)
                    {
                        if (slot.GetChild(0).tag == transform.tag)
                        {
                            int ilosc = PlayerPrefs.GetInt(transform.tag + "_count") + 1;
                            slot.GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Text>().text = ilosc.ToString();
                            PlayerPrefs.SetInt(transform.tag + "_count", ilosc);
                            Invoke("zniszcz", 0.16f);
                            return;
                        }
                    }
                }
            }
            // Searched for both kinds of tag. Here the icon is the slot's second child, so slots
            // with fewer than two children are skipped.
            for (int i = 0; i < globalData.dane.tabelaItemowDolna.childCount; i++)
            {
                Transform slot = globalData.dane.tabelaItemowDolna.GetChild(i).GetChild(0);

                if (slot.childCount > 1) {
                    if (slot.GetChild(1).tag == transform.tag)
                    {
                        int ilosc = PlayerPrefs.GetInt(transform.tag + "_count") + 1;
                        slot.GetChild(1).GetChild(1).GetComponent<UnityEngine.UI.Text>().text = ilosc.ToString();
                        PlayerPrefs.SetInt(transform.tag + "_count", ilosc);
                        Invoke("zniszcz", 0.16f);
                        return;
                    }
                }
            }
            // No icon matched, so the count starts again at 1 and a new icon is made.
            PlayerPrefs.SetInt (transform.tag + "_count", 1);
            GameObject go = Instantiate(Resources.Load("szescianyDoTabeli/" + transform.tag), Vector3.zero, Quaternion.identity) as GameObject; //tworzenie obiektu i dodawanie go do tabeli itemów
            PlayerPrefs.SetInt(transform.tag + "_count", 1);
            if (transform.tag.Contains("klocek"))
            {
                for (int i = 0; i < globalData.dane.tabelaItemow2.childCount; i++)
                {
                    if (globalData.dane.tabelaItemow2.GetChild(i).GetChild(0).childCount == 0)
                    { //jezeli nie ma w slocie itemu
                        go.transform.parent = globalData.dane.tabelaItemow2.GetChild(i).GetChild(0);
                        go.transform.localPosition = Vector3.zero;
                        // The two-argument Vector3 constructor leaves z at 0.
                        go.transform.localScale = new Vector3(2f, 2f);
                        if (go.transform.name.Contains("(Clone)"))
                        {
                            // Removes the 7-character (Clone) suffix that Instantiate adds, so
                            // c_trawa_klocek(Clone) becomes c_trawa_klocek. Only the klocek branch
                            // does this.
                            go.transform.name = go.transform.name.Remove(go.transform.name.Length - 7, 7);
                        }

                        Invoke("zniszcz", 0.16f);
                        break;
                    }
                }
            }
            else {
                for (int i = 0; i < globalData.dane.tabelaItemow.childCount; i++)
                {
                    if (globalData.dane.tabelaItemow.GetChild(i).GetChild(0).childCount == 0)
                    { //jezeli nie ma w slocie itemu
                        go.transform.parent = globalData.dane.tabelaItemow.GetChild(i).GetChild(0);
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localScale = new Vector3(2f, 2f);

                        Invoke("zniszcz", 0.16f);
                        break;
                    }
                }
            }
            // If every slot is full, the created icon and its count are removed and this pickup
            // stays.
            if (go.transform.parent == null) { Destroy(go); PlayerPrefs.DeleteKey(transform.tag + "_count"); }
        }
    }

    /// <summary>
    /// An object named fish is only deactivated and stays in the scene; every other pickup is
    /// destroyed.
    /// </summary>
    void zniszcz()
    {
        if (transform.name == "fish")
        {
            this.gameObject.SetActive(false);
        }
        else {
            Destroy(this.gameObject);
        }

        
    }
}

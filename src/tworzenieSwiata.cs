/*
 * Lets the player build and break a block world with touch or mouse on a UI panel named
 * "tworzenieSzescianow". Holding the pointer for 0.5 s breaks the block under the cursor and
 * spawns a collectible. A shorter release places the item from a toggled inventory slot, either on
 * top of the ground or against the face of the block that was hit. Food items open foodPanel, and
 * a coroutine waits until changeInt reports the player's choice before changing hunger and health.
 * Update, the pointer handlers and the break methods share czas, odliczajCzas and zniszczKlocek,
 * which keep a long press from also placing on release.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class tworzenieSwiata : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Toggle[] toggles;
    private string nazwaSzescianu;
    float czas;
    bool odliczajCzas;
    bool zniszczKlocek;
    public Transform swiat;
    public AudioSource aSource;
    public AudioClip[] aClips;
    private GameObject proxy;

    public Vector3[] wierzcholki = new Vector3[3];
    private Vector3 wNajbliszy;
    private Transform hitTransform;

    /// <summary>
    /// Set in Start, so other components can reach the instance that started last. It is null until
    /// then.
    /// </summary>
    public static tworzenieSwiata getInstance;

    /// <summary>
    /// Food choice written by changeInt. -1 means no choice yet and is the value waitForFoodStatus
    /// waits to leave; 0 means eat. The coroutine sets it back to -1 when it finishes.
    /// </summary>
    public int behaviourOfFood = -1;
    public GameObject foodPanel;

    private void Start()
    {
        getInstance = this;
    }
    /// <summary>
    /// While this is true, Update ignores mouse releases, so a drag places nothing. changeValue
    /// clears it.
    /// </summary>
    public bool isDragging;
    public void changeValue()
    {
        isDragging = false;
    }

    void Update()
    {
        // Long-press timer, started by OnPointerDown and cancelled by OnPointerUp. Reaching 0.5 s
        // switches to break mode before the button is released, so OnPointerUpData skips the
        // release that follows.
        if (odliczajCzas)
        {
            czas += Time.deltaTime;
            if (czas >= 0.5f)
            {
                zniszczKlocek = true;
                zniszczDanyKlocek();
                odliczajCzas = false;
                czas = 0;
            }
        }
        // Placement is polled here on release. The UI is raycast at the mouse position, and
        // placement runs once for every result named tworzenieSzescianow. A release over other UI
        // alone places nothing.
        if (Input.GetMouseButtonUp(0) && !isDragging)
        {
            PointerEventData pointerData = new PointerEventData(EventSystem.current);
            pointerData.position = Input.mousePosition;
            List<RaycastResult> aRes = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerData, aRes);
            if (aRes.Count > 0)
            {
                foreach (var a in aRes)
                {
                    if (a.gameObject.name == "tworzenieSzescianow")
                    {
                        OnPointerUpData(pointerData);
                    }
                }
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        odliczajCzas = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        czas = 0; odliczajCzas = false;
    }

    public void OnPointerUpData(PointerEventData eventData)
    {
        // Skipped while a long-press break is in progress; przestanNiszczyc flips the flag back
        // after the release.
        if (!zniszczKlocek)
        {
            // Physics ray from the main camera through the cursor. When it hits nothing, no toggle
            // is examined and only the timer state is reset.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            Physics.Raycast(ray, out hit);
            if (hit.collider != null)
            {
                // Each toggled slot is tried in order. A slot counts only when its first child
                // holds a second child, whose tag names the item and its PlayerPrefs key
                // "<tag>_count".
                for (int i = 0; i < toggles.Length; i++)
                {
                    if (toggles[i].isOn)
                    {
                        if (toggles[i].transform.GetChild(0).childCount > 1)
                        {
                            Transform szescian = toggles[i].transform.GetChild(0).transform.GetChild(1);
                            nazwaSzescianu = szescian.tag;
                            // Placement needs a positive stored count and a hidden rotation panel
                            // in globalData, so nothing is placed while a rotatable item is still
                            // being positioned.
                            if (PlayerPrefs.GetInt(nazwaSzescianu + "_count") > 0 && !globalData.dane.obrotItemu.activeInHierarchy)
                            {
                                aSource.PlayOneShot(aClips[0], 1f);
                                // Colliders whose name lacks "c_" are treated as ground, and the
                                // item is dropped 1.25 units above the hit point. Names containing
                                // "c_" take the face-attachment branch below.
                                if (!hit.collider.name.Contains("c_"))
                                {
                                    // Stone items may land only on Grass or on a stone block.
                                    // Otherwise the whole toggle loop ends, so later toggled slots
                                    // are not tried either.
                                    if (nazwaSzescianu.Contains("kamien") && hit.collider.tag != "Grass" && hit.collider.tag != "c_kamien_klocek")
                                    {
                                        break;
                                    }
                                    string[] tags = { "c_kolor_zolty_klocek", "c_kolor_zielony_klocek", "c_kolor_niebieski_klocek", "c_kolor_fioletowy_klocek", "c_kolor_czerwony_klocek", "c_kolor_czarny_z_dodatkiem_klocek", "item_jajo_klocek", "fish_klocek" };
                                    // Matching is by substring of the slot tag, and the first
                                    // match in array order wins. A null result means a non-food
                                    // item, handled in the else branch.
                                    string found = tags.FirstOrDefault(s => nazwaSzescianu.Contains(s));
                                    if (found != null)
                                    {
                                        switch (found)
                                        {
                                            case "c_kolor_zolty_klocek":
                                                proxy = Instantiate(Resources.Load("owoce/6. sliwka_owoc"), hit.point + Vector3.up * 1.25f, Quaternion.identity) as GameObject;
                                                break;
                                            case "c_kolor_zielony_klocek":
                                                proxy = Instantiate(Resources.Load("owoce/5. pomarancz_owoc"), hit.point + Vector3.up * 1.25f, Quaternion.identity) as GameObject;
                                                break;
                                            case "c_kolor_niebieski_klocek":
                                                proxy = Instantiate(Resources.Load("owoce/4. kiwi_owoc"), hit.point + Vector3.up * 1.25f, Quaternion.identity) as GameObject;
                                                break;
                                            case "c_kolor_fioletowy_klocek":
                                                proxy = Instantiate(Resources.Load("owoce/3. jablko_owoc"), hit.point + Vector3.up * 1.25f, Quaternion.identity) as GameObject;
                                                break;
                                            case "c_kolor_czerwony_klocek":
                                                proxy = Instantiate(Resources.Load("owoce/1. banan_owoc"), hit.point + Vector3.up * 1.25f, Quaternion.identity) as GameObject;
                                                break;
                                            case "c_kolor_czarny_z_dodatkiem_klocek":
                                                proxy = Instantiate(Resources.Load("owoce/2. gruszka_owoc"), hit.point + Vector3.up * 1.25f, Quaternion.identity) as GameObject;
                                                break;
                                            case "item_jajo_klocek":
                                                proxy = Instantiate(Resources.Load("owoce/item_jajo_klocek"), hit.point + Vector3.up * 1.25f, Quaternion.identity) as GameObject;
                                                // The spawned egg gets a createDino component added
                                                // at runtime.
                                                proxy.AddComponent<createDino>();
                                                break;
                                            case "item_jajo_klocek2":
                                                proxy = Instantiate(Resources.Load("pokemon_family"), hit.point + Vector3.up * 1.25f, Quaternion.identity) as GameObject;
                                                break;
                                            case "fish_klocek":
                                                proxy = Instantiate(Resources.Load("owoce/fish_null"), hit.point + Vector3.up * 1.25f, Quaternion.identity) as GameObject;
                                                // The fish has fishCtrl removed and its first
                                                // child's BoxCollider disabled. The second button of
                                                // foodPanel is made non-interactable, and
                                                // waitForFoodStatus turns it back on.
                                                Destroy(proxy.GetComponent<fishCtrl>());
                                                proxy.transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
                                                foodPanel.transform.GetChild(1).GetComponent<Button>().interactable = false;
                                                break;
                                        }
                                        // Every food case opens the food panel and waits for the
                                        // player's choice. The slot is refreshed straight away,
                                        // before the choice arrives.
                                        StartCoroutine("waitForFoodStatus");
                                        szescian.GetComponent<loadDataItemu>().aktualnij();
                                    }
                                    else
                                    {
                                        if(nazwaSzescianu == "item_kamien_klocek")
                                        {
                                            proxy = Instantiate(Resources.Load("owoce/kamyk"), hit.point + Vector3.up * 1.25f, Quaternion.identity) as GameObject;
                                        }
                                        else if(nazwaSzescianu == "item_deska_klocek")
                                        {
                                            proxy = Instantiate(Resources.Load("owoce/deska"), hit.point + Vector3.up * 1.25f, Quaternion.identity) as GameObject;
                                        }
                                        else if(nazwaSzescianu == "item_pokemon_klocek")
                                        {
                                            proxy = Instantiate(Resources.Load("pokemon_family"), hit.point + Vector3.up * 1.25f, Quaternion.identity) as GameObject;
                                            // Random.Range with ints excludes the upper bound, so
                                            // one of children 0 to 3 is shown.
                                            proxy.transform.GetChild(UnityEngine.Random.Range(0, 4)).gameObject.SetActive(true);
                                        }
                                        else
                                        {
                                            proxy = Instantiate(Resources.Load("szesciany/" + nazwaSzescianu), hit.point + Vector3.up * 1.25f, Quaternion.identity) as GameObject;
                                        }
                                        // Items whose tag contains "obrot" go to the rotation
                                        // panel through globalData, along with the slot's
                                        // loadDataItemu, and the slot is not refreshed here. Other
                                        // items refresh the slot at once.
                                        if (proxy.tag.Contains("obrot"))
                                        {
                                            globalData.dane.stworzonyItem = proxy;
                                            globalData.dane.obrotItemu.SetActive(true);
                                            globalData.dane.ldi = szescian.GetComponent<loadDataItemu>();
                                        }
                                        else
                                        {
                                            szescian.GetComponent<loadDataItemu>().aktualnij();
                                        }
                                    }
                                    // Every item from the ground branch, food included, is
                                    // parented under swiat.
                                    proxy.transform.SetParent(swiat);
                                }
                                else
                                {
                                    // A stone may not attach to a block's top face, nor to any
                                    // block other than Grass or a stone block. It can therefore go
                                    // only against the sides of those.
                                    if ((nazwaSzescianu.Contains("kamien") && hit.normal == Vector3.up) || 
                                        (hit.collider.tag != "Grass" && hit.collider.tag != "c_kamien_klocek" && nazwaSzescianu.Contains("kamien")))
                                    {
                                        break;
                                    }
                                    // The new block is offset 2.5 units along the face normal from
                                    // the hit object's centre. For example, a hit on the +x face
                                    // of a block at (0,0,0) gives (2.5,0,0).
                                    proxy = Instantiate(Resources.Load("szesciany/" + nazwaSzescianu), hit.transform.position + hit.normal * 2.5f, Quaternion.identity) as GameObject;
                                    proxy.transform.SetParent(swiat);
                                    if (proxy.tag.Contains("obrot"))
                                    {
                                        globalData.dane.stworzonyItem = proxy;
                                        globalData.dane.obrotItemu.SetActive(true);
                                        globalData.dane.ldi = szescian.GetComponent<loadDataItemu>();
                                    }
                                    else
                                    {
                                        szescian.GetComponent<loadDataItemu>().aktualnij();
                                    }
                                }

                                // When the stored count reads zero after this placement, scanning
                                // stops. Otherwise later toggled slots may also place at the same
                                // spot.
                                if (PlayerPrefs.GetInt(nazwaSzescianu + "_count") == 0)
                                {
                                    break;
                                }
                            }
                        }

                    }
                }
            }
            // Resets the long-press state after every release outside break mode, whether the ray
            // hit or not.
            czas = 0; odliczajCzas = false; zniszczKlocek = false;
        }
    }

    /// <summary>
    /// Measures each vertex's distance to hitTransform and returns the entry of wierzcholki at the
    /// index of the smallest, storing it in wNajbliszy. Ties go to the first index; for distances
    /// 3, 1, 2 it returns wierzcholki[1].
    /// </summary>
    private Vector3 najblizszyWierzcholek(Vector3[] w)
    {
        List<float> lista = new List<float>();
        foreach (Vector3 wierzcholek in w)
        {
            lista.Add(Vector3.Distance(wierzcholek, hitTransform.position));
        }
        float naj = Mathf.Min(lista.ToArray());
        int i = lista.FindIndex(x => x == naj);
        wNajbliszy = wierzcholki[i];
        return wNajbliszy;
    }

    /// <summary>
    /// Called with the player's food choice. Any value other than -1 releases the wait in
    /// waitForFoodStatus.
    /// </summary>
    public void changeInt(int i)
    {
        behaviourOfFood = i;
    }

    /// <summary>
    /// Hides this panel's Image and shows foodPanel until behaviourOfFood leaves -1. Afterwards it
    /// restores the UI, turns every toggle off and resets the choice, whatever was chosen.
    /// </summary>
    IEnumerator waitForFoodStatus()
    {
        GetComponent<Image>().enabled = false;
        foodPanel.SetActive(true);
        yield return new WaitUntil(() => behaviourOfFood != -1);
        // Choice 0 eats: food rises by 5 to 9 and is capped at 100, health rises by 20 and is
        // capped at 500, and the spawned item is destroyed. For example, food 95 plus 8 gives 103,
        // clamped to 100, and health 490 becomes 500. Any other choice leaves the item in the
        // world.
        if (behaviourOfFood == 0)
        {
            mainCharacterCtrl.getInstance.GetComponent<AudioSource>().PlayOneShot(mainCharacterCtrl.getInstance.clip);
            eatingAndDrinking.getInstance.foodAmount += UnityEngine.Random.Range(5, 10);
            eatingAndDrinking.getInstance.foodAmount = Mathf.Clamp(eatingAndDrinking.getInstance.foodAmount, 0, 100);
            globalData.dane.hpWartosc += 20;
            globalData.dane.hpWartosc = Mathf.Clamp(globalData.dane.hpWartosc, 0, 500);
            globalData.dane.hp.text = globalData.dane.hpWartosc.ToString() + " 生命";
            // The info text is cleared only once food reaches 15.
            if (eatingAndDrinking.getInstance.foodAmount >= 15)
            {
                mainCharacterCtrl.getInstance.info.text = string.Empty;
            }
            Destroy(proxy);
        }
        GetComponent<Image>().enabled = true;
        foodPanel.transform.GetChild(1).GetComponent<Button>().interactable = true;
        foodPanel.SetActive(false);
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i].isOn = false;
        }
        behaviourOfFood = -1;
    }

    /// <summary>
    /// Breaks the block under the cursor when the long press completes. Colliders whose name
    /// contains "kamien" or lacks "c_" are left alone.
    /// </summary>
    private void zniszczDanyKlocek()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        Physics.Raycast(ray, out hit);
        if (hit.collider != null)
        {
            if (hit.collider.name.Contains("c_") && !hit.collider.name.Contains("kamien"))
            {
                // Create small items
                GameObject item = Instantiate(Resources.Load("szescianyDoZebrania/" + hit.collider.tag), hit.collider.transform.position, Quaternion.identity) as GameObject;
                item.GetComponent<zbierzItem>().enabled = true;
                aSource.PlayOneShot(aClips[1], 1f);
                // Tags for multi-part objects (x2, x3, x4, the door, the fridge and the tall
                // window) have their collider on a child, so the parent is destroyed to remove the
                // whole object.
                if (hit.collider.tag.Contains("x2") 
                    || hit.collider.tag == "c_drzwi1_obrot" 
                    || hit.collider.tag == "c_lodowka_obrot"
                    || hit.collider.tag.Contains("x4")
                    || hit.collider.tag.Contains("x3")
                    || hit.collider.tag == "c_okno_wysokie_obrot")
                {
                    Destroy(hit.collider.transform.parent.gameObject);
                }
                else
                {
                    Destroy(hit.transform.gameObject);
                }
            }
        }       

        // Flips zniszczKlocek back once the pointer has been up, checked every 0.5 s, so the
        // release that ends a long press places nothing.
        Invoke("przestanNiszczyc", 0.5f);
    }

    /// <summary>
    /// Reschedules itself every 0.5 s while the button is held, then toggles zniszczKlocek.
    /// </summary>
    private void przestanNiszczyc()
    {
        if (Input.GetMouseButton(0)) { Invoke("przestanNiszczyc", 0.5f); return; }
        zniszczKlocek = !zniszczKlocek;
    }
}

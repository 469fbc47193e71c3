/*
 * Multiplayer block building over Photon, where only the owning player's copy stays active. Placed
 * and broken blocks are created and removed through PhotonNetwork, so other clients see them. A
 * pointer held for 0.5 s breaks the networked block under the cursor, and a collectible spawns
 * only if this client already owned it. A shorter release places the item from a toggled inventory
 * slot. zniszczKlocek, shared by Update, OnPointerUp and the break methods, keeps a long press
 * from also placing on release.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class tworzenieSwiataMulti : Photon.MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Toggle[] toggles; 
    private string nazwaSzescianu;
    private float czas;
    private bool odliczajCzas;
    private bool zniszczKlocek;
    public Transform swiat;
    public AudioSource aSource;
    public AudioClip[] aClips;
    private GameObject proxy;

    public Vector3[] wierzcholki = new Vector3[3];
    private Vector3 wNajbliszy;
    private Transform hitTransform;

    public GameObject obrotItemu;
    public GameObject stworzonyItem;

    private void Start()
    {
        // Copies belonging to remote players remove this component, so only the local player's
        // input builds. The owner's rotation panel becomes the shared one in globalData.
        if (!photonView.isMine) {
            Destroy (this);
        } else {
            globalData.dane.obrotItemu = obrotItemu;
        }
    }
    void Update()
    {
        // Same 0.5 s long-press timer as in single player. There is no mouse-up polling here, so
        // placement happens only through OnPointerUp on this object.
        if (odliczajCzas)
        {
            czas += Time.deltaTime;
            if(czas >= 0.5f)
            {
                zniszczKlocek = true;
                zniszczDanyKlocek();
                odliczajCzas = false;
                czas = 0;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        odliczajCzas = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Skipped in break mode. Otherwise it raycasts through the cursor and places from each
        // toggled slot that has a positive count, while the rotation panel is hidden.
        if (!zniszczKlocek)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            Physics.Raycast(ray, out hit);
            if(hit.collider != null)
            {
                for (int i = 0; i < toggles.Length; i++)
                {
                    if (toggles[i].isOn)
                    {
                        if (toggles[i].transform.GetChild(0).childCount > 1)
                        {
                            Transform szescian = toggles[i].transform.GetChild(0).transform.GetChild(1);
                            nazwaSzescianu = szescian.tag; 
                            print(szescian.tag);
                            if (PlayerPrefs.GetInt(nazwaSzescianu + "_count") > 0 && !this.obrotItemu.activeInHierarchy)
                            {
                                aSource.PlayOneShot(aClips[0], 1f);
                                // Names without "c_" count as ground. The block is spawned over
                                // the network 1.25 units above the hit point and, unlike in the
                                // face branch, is not parented under swiat.
                                if (!hit.collider.name.Contains("c_"))
                                {
                                    proxy = PhotonNetwork.Instantiate("szesciany/" + nazwaSzescianu, hit.point + Vector3.up * 1.25f, Quaternion.identity, 0);
                                    if (proxy.tag.Contains("obrot"))
                                    {
                                        // Rotatable items are stored both here and in globalData,
                                        // and the rotation panel opens. The slot's loadDataItemu
                                        // is passed on through globalData.dane.ldi instead of
                                        // being refreshed here.
                                        stworzonyItem = globalData.dane.stworzonyItem = proxy;
                                        obrotItemu.SetActive(true);
                                        globalData.dane.ldi = szescian.GetComponent<loadDataItemu>();
                                    }
                                    else
                                    {
                                        szescian.GetComponent<loadDataItemu>().aktualnij();
                                    }
                                }
                                else
                                {
                                    // Attaches the block against the hit face, 2.5 units along the
                                    // normal from the hit object's centre.
                                    proxy = PhotonNetwork.Instantiate("szesciany/" + nazwaSzescianu, hit.transform.position + hit.normal * 2.5f, Quaternion.identity, 0);
                                    proxy.transform.SetParent(swiat);
                                    if (proxy.tag.Contains("obrot"))
                                    {
                                        stworzonyItem = globalData.dane.stworzonyItem = proxy;
                                        obrotItemu.SetActive(true);
                                        globalData.dane.ldi = szescian.GetComponent<loadDataItemu>();
                                    }
                                    else
                                    {
                                        szescian.GetComponent<loadDataItemu>().aktualnij();
                                    }
                                }


                                // An empty slot has its PlayerPrefs key removed and its slot
                                // object destroyed over the network, and the toggle loop ends.
                                if (PlayerPrefs.GetInt(nazwaSzescianu + "_count") == 0)
                                {
                                    PlayerPrefs.DeleteKey(nazwaSzescianu + "_count");
                                    PhotonNetwork.Destroy(szescian.gameObject);
                                    break;
                                }
                            }
                        }

                    }
                }
            }
            czas = 0; odliczajCzas = false; zniszczKlocek = false;
        }
    }

    /// <summary>
    /// Returns the wierzcholki entry at the index of the smallest distance from w's vertices to
    /// hitTransform, taking the first index on ties.
    /// </summary>
    private Vector3 najblizszyWierzcholek(Vector3[] w)
    {
        List<float> lista = new List<float>();
        foreach(Vector3 wierzcholek in w)
        {
            lista.Add(Vector3.Distance(wierzcholek, hitTransform.position));
        }
        float naj = Mathf.Min(lista.ToArray());
        int i = lista.FindIndex(x => x == naj);
        wNajbliszy = wierzcholki[i];
        return wNajbliszy;
    }

    private void zniszczDanyKlocek()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        Physics.Raycast(ray, out hit);
        if (hit.collider != null)
        {
            // Breaks only colliders whose name contains "c_". Multi-part tags resolve to the
            // parent's PhotonView, and single blocks to their own.
            if (hit.collider.name.Contains("c_"))
            {
                aSource.PlayOneShot(aClips[1], 1f);
                if (hit.collider.tag.Contains("x2")
                    || hit.collider.tag == "c_drzwi1_obrot"
                    || hit.collider.tag == "c_lodowka_obrot"
                    || hit.collider.tag.Contains("x4")
                    || hit.collider.tag.Contains("x3")
                    || hit.collider.tag == "c_okno_wysokie_obrot")
                {
                    PhotonView pv = hit.collider.transform.parent.GetComponent<PhotonView>();
                    // A collectible spawns only when this player already owns the object.
                    // Otherwise ownership is requested first and the object is destroyed with no
                    // collectible.
                    if (pv.ownerId == PhotonNetwork.player.ID)
                    {
                        stworzMalyItem(hit);
                        PhotonNetwork.Destroy(hit.collider.transform.parent.gameObject);
                    }
                    else
                    {
                        pv.TransferOwnership(PhotonNetwork.player.ID);
                        PhotonNetwork.Destroy(hit.collider.transform.parent.gameObject);
                    }
                }
                else
                {
                    PhotonView pv = hit.collider.GetComponent<PhotonView>();
                    if (pv.ownerId == PhotonNetwork.player.ID)
                    {
                        stworzMalyItem(hit);
                        PhotonNetwork.Destroy(hit.transform.gameObject);
                    }
                    else
                    {
                        pv.TransferOwnership(PhotonNetwork.player.ID);
                        // For single blocks, the destroy runs only if ownership already shows as
                        // this player's right after the request.
                        if (pv.isMine)
                        {
                            PhotonNetwork.Destroy(hit.transform.gameObject);
                        }
                    }
                }
            }

        }
        Invoke("przestanNiszczyc", 0.5f);
    }

    /// <summary>
    /// Spawns the collectible over the network from the szescianyDoZebrania resource named by the
    /// hit tag. It enables the multiplayer pickup script and removes the single-player zbierzItem.
    /// </summary>
    private void stworzMalyItem(RaycastHit hit)
    {
        // Create small items
        GameObject item = PhotonNetwork.Instantiate("szescianyDoZebrania/" + hit.collider.tag, hit.collider.transform.position, Quaternion.identity, 0);
        item.GetComponent<zbierzItemMulti>().enabled = true;
        Destroy(item.GetComponent<zbierzItem>());
    }


    /// <summary>
    /// Toggles zniszczKlocek 0.5 s after a break, without checking whether the button is still
    /// held.
    /// </summary>
    private void przestanNiszczyc()
    {
        zniszczKlocek = !zniszczKlocek;
    }
}

/*
 * Sets up one level scene. Start puts this component's scene references and limits into the shared
 * globalData.dane object. It seeds PlayerPrefs with coins and ammo when no saved coins exist, and
 * clears item counts on the first run. It then equips the bare hand and starts the
 * zaktualizujItemy coroutine, which fills the upper item table from PlayerPrefs counts. UI buttons
 * call the public methods to switch weapons, play sounds, buy ammo and end the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class instalujDane : MonoBehaviour
{
    public AudioSource zrodloDzwieku;
    public AudioClip[] wszystkieDzwieki;
    public GameObject tabelaWyboruBroni;
    public GameObject tabelaSklepu;
    public Transform wszystkieBronieGracza;
    public Animator animatorGlownejPostaci;
    public GameObject postacGlowna;
    public Text hp;
    public Text monety;
    public Button buyAmmoBtn;
    public Text buyAmmoTxt;
    public Text cenaAmmoText;
    public Text ammoCount;
    public Image ammoImg;
    public Sprite[] ammoSprite;
    public Animator efektKrwiAnim;
    public Animator koniecGry;
    public List<GameObject> itemy = new List<GameObject>();
    public Transform tabelaItemow1;
    public Transform tabelaItemow2;
    public Transform tabelaItemow3;
    public Transform tabelaItemowDolna;
    public GameObject obrotItemu;
    /// <summary>
    /// Assigned in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static instalujDane getInstance;
    /// <summary>
    /// Scratch holder for each Resources.LoadAll result before it is appended to itemy.
    /// </summary>
    GameObject[] zaladowaneItemy;

    [Header("Ustawienia ile max postaci może pojawić się na planszy w jednym czasie.")]
    public int maxIloscMCSkins = 5;
    public int maxIloscCzolgow = 5;
    public int maxIloscHelikopterow = 5;
    public int maxIloscBombowcow = 5;
    public int maxIloscWyrzutni = 5;
    [Header("Liczba pkt potrzebna do ukończenia tego poziomu")]
    public int liczbaPkt = 10;
    [Header("Gdy gracz osiągnie wartość pozycji Y poniżej tej wartości, to nastąpi koniec gry.")]
    public float ponizejPowierchni = -10f;

    private void Start()
    {
        getInstance = this;
        Application.targetFrameRate = 60;
        globalData.dane.nazwaAktualnejBroni = null;
        globalData.dane.hpWartosc = 500;
        globalData.dane.animatorGlownejPostaci = animatorGlownejPostaci;
        globalData.dane.glowneZrodloDzwieku = zrodloDzwieku;
        globalData.dane.postacGlowna = postacGlowna;
        // The coin branch below writes to globalData.dane.monety, so these assignments must come
        // before it.
        globalData.dane.hp = this.hp; 
        globalData.dane.monety = this.monety;
        globalData.dane.gameCtrl = this;
        globalData.dane.buyAmmoBtn = this.buyAmmoBtn;
        globalData.dane.buyText = this.buyAmmoTxt;
        globalData.dane.cenaAmmoText = this.cenaAmmoText;
        globalData.dane.ammoCount = this.ammoCount;
        globalData.dane.efektKrwi = this.efektKrwiAnim;
        globalData.dane.koniecGryAnim = koniecGry;
        globalData.dane.tabelaItemow = tabelaItemow1;
        globalData.dane.tabelaItemow2 = tabelaItemow2;
        globalData.dane.tabelaItemowDolna = tabelaItemowDolna;
        globalData.dane.obrotItemu = obrotItemu;
        // Every aktualnaIlosc counter below is reset to 0, so a reloaded scene starts with no
        // counted enemies while the max limits come from this component's inspector values.
        globalData.dane.maxIloscZombie = maxIloscMCSkins;
        globalData.dane.maxIloscCzolgow = maxIloscCzolgow;
        globalData.dane.maxIloscHelikopterow = maxIloscHelikopterow;
        globalData.dane.maxIloscBombowcow = maxIloscBombowcow;
        globalData.dane.maxIloscWyrzutni = maxIloscWyrzutni;
        globalData.dane.aktualnaIloscZolnierzy = 0;
        globalData.dane.aktualnaIloscZombie = 0;
        globalData.dane.aktualnaIloscPolicji = 0;
        globalData.dane.aktualnaIloscTerrorystow = 0;
        globalData.dane.aktualnaIloscCzolgow = 0;
        globalData.dane.aktualnaIloscHelikopterow = 0;
        globalData.dane.aktualnaIloscBombowcow = 0;
        globalData.dane.aktualnaIloscWyrzutni = 0;
        globalData.dane.ponizejPowierzchni = this.ponizejPowierchni;
        globalData.dane.wszystkieDzwieki = this.wszystkieDzwieki;

        // The starting 1000 coins and every ammo default are written only when no "monety" key
        // exists. A save that already has coins keeps its ammo values.
        if (PlayerPrefs.HasKey("monety"))
        { 
            globalData.dane.monetyWartosc = PlayerPrefs.GetInt("monety");
            globalData.dane.monety.text = "x" + globalData.dane.monetyWartosc;
        }
        else
        {
            PlayerPrefs.SetInt("monety", 1000);
            globalData.dane.monetyWartosc = PlayerPrefs.GetInt("monety");
            globalData.dane.monety.text = "x" + globalData.dane.monetyWartosc;


            // Keys ending in _m and _k are shown by ustawBron as "m/k", so a fresh pistol reads
            // "20/80".
            PlayerPrefs.SetInt("ammoPistolet_m", 20);
            PlayerPrefs.SetInt("ammoPistolet_k", 80);
            PlayerPrefs.SetInt("ammoShotgun_m", 7);
            PlayerPrefs.SetInt("ammoShotgun_k", 98);

            PlayerPrefs.SetInt("ammoM16_m", 30);
            PlayerPrefs.SetInt("ammoM16_k", 90);
            PlayerPrefs.SetInt("ammoMinigun_m", 100);
            PlayerPrefs.SetInt("ammoMinigun_k", 100);
            PlayerPrefs.SetInt("ammoTesla_m", 100);
            PlayerPrefs.SetInt("0,0,0,0_count", 0);     // trucizna
            PlayerPrefs.SetInt("ammoMiotacz_m", 10);
            PlayerPrefs.SetInt("ammoNoz_m", 1);
            PlayerPrefs.SetInt("ammoKoktajl_m", 100);
            PlayerPrefs.SetInt("ammoC4_m", 100);
            PlayerPrefs.SetInt("ammoGranat_m", 100);
            PlayerPrefs.SetInt("ammoBazooka_m", 100);
        }
        // Load order sets list order. The "szescianyDoTabeli" prefabs come first, and
        // zaktualizujItemy places items into slots in this order.
        zaladowaneItemy = Resources.LoadAll<GameObject>("szescianyDoTabeli");
        itemy.AddRange(zaladowaneItemy);
        zaladowaneItemy = Resources.LoadAll<GameObject>("items");
        itemy.AddRange(zaladowaneItemy);

        // "firstRun" is separate from "monety", so item counts are cleared once even on a save
        // that already has coins.
        if (!PlayerPrefs.HasKey("firstRun"))
        {
            PlayerPrefs.SetInt("lvl", 1);

            foreach (GameObject item in itemy)
            {
                // FindIndex returns the first entry equal to item, so the key built from
                // itemy[index] uses that entry's name.
                int index = itemy.FindIndex(y => y == item);
                // The value just written is 0, so the check below is true and the key is deleted.
                // Each loaded item ends with no _count key, so zaktualizujItemy skips it.
                PlayerPrefs.SetInt(itemy[index].name + "_count", 0);
                if (PlayerPrefs.GetInt(itemy[index].name + "_count") == 0)
                    PlayerPrefs.DeleteKey(itemy[index].name + "_count");
            }

            // This is written after the clearing loop, so this count survives it and is the only
            // item count set at first run.
            PlayerPrefs.SetInt("c_kamien_klocek_count", 5);
            PlayerPrefs.SetInt("firstRun", 1);
        }

        ustawBron("dlon");
        StartCoroutine("zaktualizujItemy");
    }

    /// <summary>
    /// Clears the placed items from both tables, waits a frame, then instantiates one copy of each
    /// item that has a _count key into the upper table.
    /// </summary>
    public IEnumerator zaktualizujItemy()
    {
        // Dezaktywacja itemow 
        for (int i = 0; i < tabelaItemow2.childCount; i++)
        {
            // Each upper slot holds its item as the only child of its first child, so that child
            // is removed.
            if (tabelaItemow2.GetChild(i).GetChild(0).childCount >= 1)
            {
                Destroy(tabelaItemow2.GetChild(i).GetChild(0).GetChild(0).gameObject);
            }
        }
        for (int i = 0; i < tabelaItemowDolna.childCount; i++)
        {
            // In the bottom table, child 0 of each slot's first child is kept. Only a second
            // child, index 1, is removed, which is the child ustawBronZDolnegoInterfejsu reads.
            if (tabelaItemowDolna.GetChild(i).GetChild(0).childCount > 1)
            {
                Destroy(tabelaItemowDolna.GetChild(i).GetChild(0).GetChild(1).gameObject);
            }
        }
        // Destroy takes effect only after the current frame's update. Without this wait the
        // removed items would still count as children, and the childCount == 0 test below would
        // treat every slot as full.
        yield return new WaitForEndOfFrame();
        // Ustawianie itemow
        for (int i = 0; i < itemy.Count; i++)
        {
            if (PlayerPrefs.HasKey(itemy[i].name + "_count"))
            {
                GameObject item = Instantiate(itemy[i], Vector3.zero, Quaternion.identity);
                for (int j = 0; j < tabelaItemow2.childCount; j++)
                {
                    // The first empty slot wins, so the items fill the slots in itemy order.
                    if (tabelaItemow2.GetChild(j).GetChild(0).childCount == 0)
                    {
                        item.transform.SetParent(tabelaItemow2.GetChild(j).GetChild(0));
                        item.transform.localPosition = Vector3.zero;
                        item.transform.localScale = new Vector3(2f, 2f);

                        if (item.name.Contains("(Clone)"))
                            item.name = item.name.Remove(item.name.Length - 7, 7);
                        break;
                    }
                }
                // With every slot taken the copy is not kept.
                if (item.transform.parent == null) Destroy(item);
            }
        }
    }

    public void wlaczDzwiek(int cyfra)
    {
        // cyfra indexes wszystkieDzwieki directly, so it must be within that array's length.
        zrodloDzwieku.PlayOneShot(wszystkieDzwieki[cyfra]);
    }

    public void wylaczTabeleWyboruBroni()
    {
        // Invoke resolves the method by name after 0.15 s, so renaming wylaczTabeleWyboruBroni2
        // breaks the delay silently.
        Invoke("wylaczTabeleWyboruBroni2", 0.15f);
    }
    void wylaczTabeleWyboruBroni2()
    {
        tabelaWyboruBroni.SetActive(false);
    }
    public void zatrzymajDzwiek()
    {
        zrodloDzwieku.Stop();
    }
    public void ustawBronZDolnegoInterfejsu(Transform t)
    {
        // A slot with only its child 0 is empty, and empty slots fall back to the hand.
        if (t.childCount > 1)
        {
            string nazwa = t.GetChild(1).name;
            // The match uses the exact object name of the slot's second child. Any name not listed
            // here also gives the hand.
            switch (nazwa)
            {
                case "1,1,1,1,1":
                    ustawBron("topor");
                    break;
                case "0,0,0,0,1,1":
                    ustawBron("trucizna");
                    break;
                case "item_kamien_klocek":
                    ustawBron("noz");
                    break;
                case "1,1,1,1,0,0":
                    ustawBron("pila");
                    break;
                case "0,0,0,0,0,0":
                    ustawBron("katana");
                    break;
                case "2,2,2,1,0,0":
                    ustawBron("koktajl");
                    break;
                default:
                    ustawBron("dlon");
                    break;
            }
        }
        else
            ustawBron("dlon");
    }
    /// <summary>
    /// Turns off every weapon under wszystkieBronieGracza, records the name in globalData, and
    /// updates the ammo icon and counter. It then turns on the child object with the same name and
    /// stores its particle effect.
    /// </summary>
    public void ustawBron(string bron)
    {
        foreach (Transform t in wszystkieBronieGracza)
        {
            t.gameObject.SetActive(false);
        }
        globalData.dane.nazwaAktualnejBroni = bron;
        // "dlon" returns before the Find below, so no weapon object is turned on and
        // globalData.dane.efektBroni keeps its previous value.
        if (bron == "dlon")
        {
            ammoCount.text = "∞";
            return;
        }
        else if (bron == "pistolet")
        {
            ammoImg.sprite = ammoSprite[0];
            ammoCount.text = PlayerPrefs.GetInt("ammoPistolet_m") + "/" + PlayerPrefs.GetInt("ammoPistolet_k");
        }
        else if (bron == "shotgun")
        {
            ammoImg.sprite = ammoSprite[1];
            ammoCount.text = PlayerPrefs.GetInt("ammoShotgun_m") + "/" + PlayerPrefs.GetInt("ammoShotgun_k");
        }
        else if (bron == "m16")
        {
            ammoImg.sprite = ammoSprite[2];
            ammoCount.text = PlayerPrefs.GetInt("ammoM16_m") + "/" + PlayerPrefs.GetInt("ammoM16_k");
        }
        else if (bron == "minigun")
        {
            ammoImg.sprite = ammoSprite[3];
            ammoCount.text = PlayerPrefs.GetInt("ammoMinigun_m") + "/" + PlayerPrefs.GetInt("ammoMinigun_k");
        }
        else if (bron == "tesla")
        {
            ammoImg.sprite = ammoSprite[4];
            // Weapons read from a single key show only one number. The melee branches show "∞" and
            // read no key.
            ammoCount.text = "" + PlayerPrefs.GetInt("ammoTesla_m");
        }
        else if (bron == "topor")
        {
            ammoCount.text = "∞";
            ammoImg.sprite = ammoSprite[5];
        }
        else if (bron == "trucizna")
        {
            ammoImg.sprite = ammoSprite[6];
            // This reads the item-count key, not an ammo key, so after the first-run clearing it
            // shows the count stored under that key.
            ammoCount.text = "" + PlayerPrefs.GetInt("0,0,0,0_count");
        }
        else if (bron == "miotacz")
        {
            ammoImg.sprite = ammoSprite[7];
            ammoCount.text = "" + PlayerPrefs.GetInt("ammoMiotacz_m");
        }
        else if (bron == "noz")
        {
            ammoImg.sprite = ammoSprite[8];
            ammoCount.text = "" + PlayerPrefs.GetInt("ammoNoz_m");
        }
        else if (bron == "pila")
        {
            ammoCount.text = "∞";
            ammoImg.sprite = ammoSprite[9];
        }
        else if (bron == "koktajl")
        {
            ammoImg.sprite = ammoSprite[10];
            ammoCount.text = "" + PlayerPrefs.GetInt("ammoKoktajl_m");
        }
        else if (bron == "katana")
        {
            ammoCount.text = "∞";
            ammoImg.sprite = ammoSprite[11];
        }
        else if (bron == "c4")
        {
            ammoImg.sprite = ammoSprite[12];
            ammoCount.text = "" + PlayerPrefs.GetInt("ammoC4_m");
        }
        else if (bron == "granat")
        {
            ammoImg.sprite = ammoSprite[13];
            ammoCount.text = "" + PlayerPrefs.GetInt("ammoGranat_m");
        }
        else if (bron == "bazooka")
        {
            ammoImg.sprite = ammoSprite[14];
            ammoCount.text = "" + PlayerPrefs.GetInt("ammoBazooka_m");
        }

        // Find looks only at direct children, so each weapon name passed in must match a child
        // object's name exactly.
        GameObject go = wszystkieBronieGracza.Find(bron).gameObject;

        go.SetActive(true);
        if(go.transform.childCount != 0)
        {
            // The effect must be the first child of the weapon object. A weapon with no children
            // clears efektBroni.
            globalData.dane.efektBroni = go.transform.GetChild(0).GetComponent<ParticleSystem>();
        }
        else
        {
            globalData.dane.efektBroni = null;
        }
    }
    public void sprawdzCzyGraczMaWystarczajacoDuzoMonet(int monety)
    {
        // These three methods only forward UI events to globalData.dane.
        // amunicjeDoJakiejBroniChceKupic stores the name in nazwaNabojuDoKupna on the shared
        // object before kupAmmo is called.
        globalData.dane.sprawdzCzyMamMonety(monety);
    }
    public void amunicjeDoJakiejBroniChceKupic(string nazwa)
    {
        globalData.dane.nazwaNabojuDoKupna = nazwa;
    }
    public void kupAmmo()
    {
        globalData.dane.kupAmmo();
    }

    public void koniecGryLvl()
    {
        // After a 2 s delay, loads the scene at build index 0.
        Invoke("resetujLvl", 2f);
    }
    public void resetujLvl()
    {
        SceneManager.LoadScene(0);
    }
}

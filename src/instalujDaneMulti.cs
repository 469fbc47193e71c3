/*
 * Sets up the multiplayer level's player UI and inventory from PlayerPrefs, and handles weapon
 * choice and ammo purchases. Start writes starting coins and ammo when no coin balance is saved
 * yet. It then loads the item prefabs from Resources and puts one copy of each item that still has
 * a "_count" key into the first free slot of the matching table. ustawBron shows the chosen weapon
 * child, fills the ammo label from the "_m" and "_k" keys and records the choice in
 * globalData.dane. OnPhotonSerializeView sends that name to other clients and mirrors it on the
 * receiving copy. sprawdzCzyGraczMaWystarczajacoDuzoMonet and amunicjeDoJakiejBroniChceKupic must
 * run before kupAmmo, because kupAmmo reads the price and name they store.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class instalujDaneMulti : MonoBehaviour {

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

    //MULTIPLAYER
    public Animator efektKrwiAnim;
    public Animator koniecGry;
    public Transform tabelaItemow1;
    public Transform tabelaItemow2;
    public Transform tabelaItemow3;
    public Transform tabelaItemowDolna;
    /// <summary>
    /// Filled with the prefabs loaded in Start; AddRange appends them, so any entries set in the
    /// Inspector stay in front.
    /// </summary>
    public List<GameObject> itemy = new List<GameObject>();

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

    //PHOTON ZMIENNE
    public string nazwaWybranejBroni;
    public GameObject chat;
    public Text buyText;

    //ZMIENNE
    string nazwaNabojuDoKupna;
    /// <summary>
    /// Price stored by sprawdzCzyGraczMaWystarczajacoDuzoMonet and later subtracted by
    /// odejmnijMonety; it is 0 until a price check has run.
    /// </summary>
    int ilePotrzebujeMonetDoKupna;

    GameObject[] zaladowaneItemy;

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The owning client writes its weapon name and other clients read it in the else branch;
        // both sides serialize the same single field, so the stream order matches.
        if (stream.isWriting)
        {
            stream.Serialize(ref nazwaWybranejBroni);
            
        }else
        {
            // After reading, every weapon child is hidden and only the one matching the received
            // name is shown; a name with no child (the bare hand "dlon") shows none.
            stream.Serialize(ref nazwaWybranejBroni);
            foreach(Transform child in wszystkieBronieGracza)
            {
                child.gameObject.SetActive(false);
            }
            Transform w = wszystkieBronieGracza.Find(nazwaWybranejBroni);
            if (w != null)
            {
                w.gameObject.SetActive(true);
            }
        }
    }
    //INICJALIZACJA
    void Start()
    {

        // The ammo defaults below are only written together with the starting coins, so an
        // existing "monety" key means no ammo key is reset here.
        if (PlayerPrefs.HasKey("monety"))
        {
            globalData.dane.monetyWartosc = PlayerPrefs.GetInt("monety");
            // The balance is shown with an "x" prefix, e.g. "x1000" after the first start.
            monety.text = "x" + globalData.dane.monetyWartosc;
        }else
        {
            // Starting balance of 1000 coins. Weapons with two keys keep an "_m" and a "_k" count,
            // which ustawBron shows as "_m/_k", e.g. "20/80" for pistolet; weapons with one key
            // show only "_m".
            PlayerPrefs.SetInt("monety", 1000);
            globalData.dane.monetyWartosc = PlayerPrefs.GetInt("monety");
            monety.text = "x" + globalData.dane.monetyWartosc;
            
            PlayerPrefs.SetInt("ammoPistolet_m", 20);
            PlayerPrefs.SetInt("ammoPistolet_k", 80);

            PlayerPrefs.SetInt("ammoShotgun_m", 7);
            PlayerPrefs.SetInt("ammoShotgun_k", 98);

            PlayerPrefs.SetInt("ammoM16_m", 30);
            PlayerPrefs.SetInt("ammoM16_k", 90);

            PlayerPrefs.SetInt("ammoMinigun_m", 100);
            PlayerPrefs.SetInt("ammoMinigun_k", 100);

            PlayerPrefs.SetInt("ammoTesla_m", 100);

            PlayerPrefs.SetInt("ammoTrucizna_m", 100);

            PlayerPrefs.SetInt("ammoMiotacz_m", 10);

            PlayerPrefs.SetInt("ammoNoz_m", 10);

            PlayerPrefs.SetInt("ammoKoktajl_m", 100);

            PlayerPrefs.SetInt("ammoC4_m", 100);

            PlayerPrefs.SetInt("ammoGranat_m", 100);

            PlayerPrefs.SetInt("ammoBazooka_m", 100);
        }

        
        //Zapisuje wszystkie zasoby w tablicy
        zaladowaneItemy = Resources.LoadAll<GameObject>("szescianyDoTabeli");
        //Te wszystkie zasoby dodaje do listy.
        itemy.AddRange(zaladowaneItemy);

        //Gdy gracz nie odpalił nigdy gry ten if się wykona.
        if (!PlayerPrefs.HasKey("firstRun"))
        {
            //Przeskakuje po wszystkich zasobach
            foreach(var x in itemy)
            {
                //Znajdujemy index aktualnego obiektu na liście.
                int index = itemy.FindIndex(y => y == x);


                //Ustawiamy ilość wszystkich przedmiotów na 500
                PlayerPrefs.SetInt(itemy[index].name + "_count", 500);
                
            }

            //Zapamiętuję, że gra została już uruchomiona.
            PlayerPrefs.SetInt("firstRun", 1);
        }

        //Przechodzę po wszystkich zasobach w liście.
        for (int i = 0; i < itemy.Count; i++)
        {
            //Gdy dany przedmiot występuje w playerPrefsach (w tym momencie mamy już dodane wszystkie kropki playerPrefs)
            if (PlayerPrefs.HasKey(itemy[i].name + "_count"))
            {
                //Zmienna 'x' przechwytuje utworzony już obiekt dolnej tabeli.
                GameObject x = Instantiate(itemy[i], Vector3.zero, Quaternion.identity);
                // Only items whose "_count" key still exists get an instance.
                // loadDataItemu.aktualnij deletes the key when the count reaches zero, and
                // "firstRun" stops the 500 seeding after the first start, so spent items do not
                // come back. Tags containing "klocek" go to tabelaItemow2 and all others to
                // tabelaItemow1.
                if (x.tag.Contains("klocek"))
                {
                    for (int y = 0; y < tabelaItemow2.childCount; y++)
                    {
                        // A slot is a direct child whose first child holds nothing yet, and the
                        // item is placed inside that first child. If every slot is filled, the
                        // loop ends without a break and the instance stays unparented at the world
                        // origin.
                        if (tabelaItemow2.GetChild(y).GetChild(0).childCount == 0)
                        {
                            x.transform.SetParent(tabelaItemow2.GetChild(y).GetChild(0));
                            x.transform.localPosition = Vector3.zero;
                            // The two-argument Vector3 constructor sets z to 0, so the item is
                            // scaled by 2 in x and y only.
                            x.transform.localScale = new Vector3(2, 2);
                            break;
                        }
                    }
                }
                else
                {
                    for (int y = 0; y < tabelaItemow1.childCount; y++)
                    {
                        if (tabelaItemow1.GetChild(y).GetChild(0).childCount == 0)
                        {
                            x.transform.SetParent(tabelaItemow1.GetChild(y).GetChild(0));
                            x.transform.localPosition = Vector3.zero;
                            x.transform.localScale = new Vector3(2, 2);
                            break;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// cyfra indexes wszystkieDzwieki in Inspector order; PlayOneShot lets clips overlap instead of
    /// replacing the source's clip.
    /// </summary>
    public void wlaczDzwiek(int cyfra)
    {
        zrodloDzwieku.PlayOneShot(wszystkieDzwieki[cyfra],1);
    }
    /// <summary>
    /// Delays hiding by 0.15 s. Invoke finds the target by its string name, so renaming
    /// wylaczTabeleWyboruBroni2 would silently stop the call.
    /// </summary>
    public void wylaczTabeleWyboruBroni()
    {
        Invoke("wylaczTabeleWyboruBroni2",0.15f);
    }



    private void wylaczTabeleWyboruBroni2()
    {
            tabelaWyboruBroni.SetActive(false);
        chat.SetActive(true);
    }

    public void zatrzymajDzwiek()
    {
        zrodloDzwieku.Stop();
    }
    //Na kliknięcie przycisku dotyczące wyposażenia broni nowej uruchamia poniższy kod:
    public void ustawBron(string bron)
    {
        // Every weapon child is hidden first, so at most one is active after this method.
        foreach(Transform child in wszystkieBronieGracza)
        {
            child.gameObject.SetActive(false);
        }
        // The name is stored both in the field that Photon sends and in the shared
        // globalData.dane.
        nazwaWybranejBroni = bron; 
        globalData.dane.nazwaAktualnejBroni = bron;
        // The bare hand returns here: no weapon child is shown, and the ammo icon, label and
        // efektBroni keep their previous values.
        if (bron == "dlon")
        {
            return;
        }else if (bron == "pistolet")
        {
            // ammoSprite indexes follow the order of the branches, from 0 for pistolet to 14 for
            // bazooka, so the Inspector array needs at least 15 sprites in that order.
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
        }else if(bron == "tesla")
        {
            ammoImg.sprite = ammoSprite[4];
            ammoCount.text = PlayerPrefs.GetInt("ammoTesla_m").ToString();
        }else if (bron == "topor")
        {
            // topor, pila and katana have no ammo key and show ∞.
            ammoCount.text = "∞";
            ammoImg.sprite = ammoSprite[5];
        }else if (bron == "trucizna")
        {
            ammoImg.sprite = ammoSprite[6];
            ammoCount.text = PlayerPrefs.GetInt("ammoTrucizna_m").ToString();
        }
        else if (bron == "miotacz")
        {
            ammoImg.sprite = ammoSprite[7];
            ammoCount.text = PlayerPrefs.GetInt("ammoMiotacz_m").ToString();
        }
        else if (bron == "noz")
        {
            ammoImg.sprite = ammoSprite[8];
            ammoCount.text = PlayerPrefs.GetInt("ammoNoz_m").ToString();
        }else if (bron == "pila")
        {
            ammoCount.text = "∞";
            ammoImg.sprite = ammoSprite[9];
        }else if (bron == "koktajl")
        {
            ammoImg.sprite = ammoSprite[10];
            ammoCount.text = PlayerPrefs.GetInt("ammoKoktajl_m").ToString();
        }else if (bron == "katana")
        {
            ammoCount.text = "∞";
            ammoImg.sprite = ammoSprite[11];
        }else if (bron == "c4")
        {
            ammoImg.sprite = ammoSprite[12];
            ammoCount.text = PlayerPrefs.GetInt("ammoC4_m").ToString();
        }else if (bron == "granat")
        {
            ammoImg.sprite = ammoSprite[13];
            ammoCount.text = PlayerPrefs.GetInt("ammoGranat_m").ToString();
        }else if (bron == "bazooka")
        {
            ammoImg.sprite = ammoSprite[14];
            ammoCount.text = PlayerPrefs.GetInt("ammoBazooka_m").ToString();
        }
        //Następnie w zależności od wartości zmiennej "bron" aktywuje się odpowiedni obiekt z broniami
        //istniejącymi w głównej postaci.
        GameObject x = wszystkieBronieGracza.Find(bron).gameObject;
        x.SetActive(true);
        // The weapon's first child is taken as its ParticleSystem effect. A weapon with no
        // children sets efektBroni to null, so the previous weapon's effect is not kept.
        if(x.transform.childCount != 0)
        {
            globalData.dane.efektBroni = x.transform.GetChild(0).GetComponent<ParticleSystem>();
        }
        else
        {
            globalData.dane.efektBroni = null;
        }
    }

    /// <summary>
    /// Stores the price for odejmnijMonety, shows it, and enables buying only when the saved
    /// balance covers it. E.g. a price of 150 with 100 coins disables the button and shows
    /// "NO\nCASH"; with exactly 150 coins the button is enabled, since x &lt; monety is false.
    /// </summary>
    public void sprawdzCzyGraczMaWystarczajacoDuzoMonet(int monety)
    {
        ilePotrzebujeMonetDoKupna = monety;
        cenaAmmoText.text = "x" + monety.ToString();
        //Pobranie liczby monet gracza z PlayerPrefs.
        int x = PlayerPrefs.GetInt("monety");

        //Gdy cena jest większa niż liczba monet, gracz nie może kupić.
        if(x < monety)
        {
            buyAmmoBtn.interactable = false;
            buyText.text = "NO\nCASH";
        }else
        {
            buyAmmoBtn.interactable = true;
            buyText.text = "BUY";
        }
    }


    /// <summary>
    /// Must be called before kupAmmo to choose which ammo it refills.
    /// </summary>
    public void amunicjeDoJakiejBroniChceKupic(string nazwa)
    {
        nazwaNabojuDoKupna = nazwa;
    }

    /// <summary>
    /// Sets the ammo to the same fixed amounts that Start writes, rather than adding to the current
    /// count. It then charges the stored price and calls ustawBron, which equips that weapon and
    /// shows the new numbers. An unknown name returns before any coins are taken.
    /// </summary>
    public void kupAmmo()
    {
        if(nazwaNabojuDoKupna == "pistolet")
        {
            PlayerPrefs.SetInt("ammoPistolet_m", 20);
            PlayerPrefs.SetInt("ammoPistolet_k", 80);
        }else if (nazwaNabojuDoKupna == "shotgun")
        {
            PlayerPrefs.SetInt("ammoShotgun_m", 7);
            PlayerPrefs.SetInt("ammoShotgun_k", 98);
        }else if (nazwaNabojuDoKupna == "m16")
        {
            PlayerPrefs.SetInt("ammoM16_m", 30);
            PlayerPrefs.SetInt("ammoM16_k", 90);
        }else if (nazwaNabojuDoKupna == "minigun")
        {
            PlayerPrefs.SetInt("ammoMinigun_m", 100);
            PlayerPrefs.SetInt("ammoMinigun_k",100);
        }else if (nazwaNabojuDoKupna == "tesla")
        {
            PlayerPrefs.SetInt("ammoTesla_m", 100);
        }else if (nazwaNabojuDoKupna == "trucizna")
        {
            PlayerPrefs.SetInt("ammoTrucizna_m", 100);
        }else if (nazwaNabojuDoKupna == "miotacz")
        {
            PlayerPrefs.SetInt("ammoMiotacz_m", 10);
        }else if (nazwaNabojuDoKupna == "noz")
        {
            PlayerPrefs.SetInt("ammoNoz_m", 10);
        }else if (nazwaNabojuDoKupna == "koktajl")
        {
            PlayerPrefs.SetInt("ammoKoktajl_m", 100);
        }else if (nazwaNabojuDoKupna == "c4")
        {
            PlayerPrefs.SetInt("ammoC4_m", 100);
        }else if (nazwaNabojuDoKupna == "granat")
        {
            PlayerPrefs.SetInt("ammoGranat_m", 100);
        }else if (nazwaNabojuDoKupna == "bazooka")
        {
            PlayerPrefs.SetInt("ammoBazooka_m", 100);
        }else
        {
            return;
        }

        odejmnijMonety();
        ustawBron(nazwaNabojuDoKupna);
    }

    /// <summary>
    /// Loads the "stats" scene 2 s later through Invoke, which finds resetujLvl by its name.
    /// </summary>
    public void koniecGryLvl()
    {
        Invoke("resetujLvl",2);
    }

    public void resetujLvl()
    {
        SceneManager.LoadScene("stats");
    }


    /// <summary>
    /// Subtracts the last checked price from the saved balance and shows it; with 1000 coins and a
    /// price of 150 the label becomes "x850".
    /// </summary>
    void odejmnijMonety()
    {
        int x = PlayerPrefs.GetInt("monety");
        x -= ilePotrzebujeMonetDoKupna;
        PlayerPrefs.SetInt("monety",x);
        monety.text = "x" + x.ToString();
    }

}

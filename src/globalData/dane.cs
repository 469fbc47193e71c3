/*
 * Holds global game state in static fields: audio, UI labels, animators, the game controller, the
 * player object, and per-unit caps and counters, all assigned elsewhere before these methods run.
 * The methods change player hp and coins and keep labels and the stored monety value in step.
 * Buying ammo takes three steps: sprawdzCzyMamMonety stores the price and sets the button, kupAmmo
 * writes ammo values for nazwaNabojuDoKupna, and odejmnijMonety subtracts the stored price.
 */
using UnityEngine;
using UnityEngine.UI;

namespace globalData{
	public class dane {
		//DZWIEKI
		public static AudioSource glowneZrodloDzwieku;
		public static AudioClip[] wszystkieDzwieki;
		//BRON
		public static string nazwaAktualnejBroni;
		public static Animator animatorGlownejPostaci;
		public static instalujDane gameCtrl;
		public static ParticleSystem efektBroni;
		public static GameObject postacGlowna;
		//HP
		public static int hpWartosc;
		//MONETY
		public static int monetyWartosc;
		public static Text hp;
		public static Text monety;
		public static Animator efektKrwi;
		public static Animator koniecGryAnim;
		public static Button buyAmmoBtn;
		public static Text buyText;
		public static Text cenaAmmoText;
		public static Text ammoCount;
		public static int ilePotrzebujeMonetDoKupna;
		public static string nazwaNabojuDoKupna;
		//MAX LICZBA OBIEKTOW
		public static int maxIloscZolnierzy;
		public static int maxIloscZombie ;
		public static int maxIloscPolicji;
		public static int maxIloscTerrorystow;
		public static int maxIloscCzolgow;
		public static int maxIloscHelikopterow;
		public static int maxIloscBombowcow;
		public static int maxIloscWyrzutni;
		//AKTUALNA LICZBA OBIEKTOW
		public static int aktualnaIloscZolnierzy;
		public static int aktualnaIloscZombie;
		public static int aktualnaIloscPolicji;
		public static int aktualnaIloscTerrorystow;
		public static int aktualnaIloscCzolgow;
		public static int aktualnaIloscHelikopterow;
		public static int aktualnaIloscBombowcow;
		public static int aktualnaIloscWyrzutni;
		//GLOBALNE LICZBA PUNKTOW
		public static int liczbaPunktow;
		//FUNKCJA PRZYDZIELAJACA CZYLI GLOWNA JEDNOSTKA ORAZ ZASOBY
		public static poziomy funkcjaPoziomow;
		//EKWIPUNEK 
		public static GameObject przeciaganyObiekt;
		public static bool moznaPrzeciagac;
		public static Transform tabelaItemow;
		public static Transform tabelaItemow2;
		public static Transform tabelaItemowDolna;
		public static float ponizejPowierzchni;
		public static GameObject stworzonyItem;
		public static GameObject obrotItemu;
		public static loadDataItemu ldi;

		/// <summary>
		/// Adds a signed amount, so damage is passed as a negative number, and the blood effect
		/// plays either way. For example, 4 hp and -5 gives -1, which takes the death branch: the
		/// controller is disabled, the death camera and fade run, the label shows 0, and
		/// koniecGryLvl is called.
		/// </summary>
		public static void hpGracza(int wartosc){
			hpWartosc += wartosc;
			efektKrwi.Play ("efektKrwiGraczaAnim");

			if (hpWartosc <= 0) {
			
				mainCharacterCtrl mcc = postacGlowna.GetComponent<mainCharacterCtrl> ();
				mcc.cameraDie.SetActive (true);
				mcc.UIGry.SetActive (false);
				mcc.enabled = false;
				hp.text = "0 生命";
				animatorGlownejPostaci.Play ("die_anim");

				koniecGryAnim.Play ("sciemniaObraz");

				gameCtrl.koniecGryLvl ();

			} else {
				gameCtrl.wlaczDzwiek (9);
				hp.text = hpWartosc.ToString () + " 生命";
			}

		}
			
		/// <summary>
		/// Writes the in-memory total to PlayerPrefs, so monetyWartosc replaces the stored value.
		/// </summary>
		public static void kolekcjaMonet(int wartosc){
			
			monetyWartosc += wartosc;
			monety.text = "x" + monetyWartosc.ToString ();
			PlayerPrefs.SetInt ("monety", monetyWartosc);
		}

		/// <summary>
		/// Compares the price against the stored PlayerPrefs value, not monetyWartosc. An equal
		/// amount is enough: 50 coins with a price of 50 shows BUY. The price is kept for
		/// odejmnijMonety.
		/// </summary>
		public static void sprawdzCzyMamMonety(int monety){
			ilePotrzebujeMonetDoKupna = monety;
			cenaAmmoText.text = "x"+monety.ToString ();
			int aktualneMonety = PlayerPrefs.GetInt ("monety");

			if (aktualneMonety < monety) {
				buyAmmoBtn.interactable = false;
				buyText.text = "NO\nCASH";
			} else {
			
				buyAmmoBtn.interactable = true;
				buyText.text = "BUY";
			}
		}

		/// <summary>
		/// Sets ammo counts rather than adding to them; for example, pistolet becomes 20 in the
		/// magazine key and 80 in the reserve key. An unrecognised name returns before any coins
		/// are taken. This method does not check coins itself.
		/// </summary>
		public static void kupAmmo(){
			if (nazwaNabojuDoKupna == "pistolet") {
				PlayerPrefs.SetInt ("ammoPistolet_m", 20);
				PlayerPrefs.SetInt ("ammoPistolet_k", 20*4);
			} else if (nazwaNabojuDoKupna == "shotgun") {
				PlayerPrefs.SetInt ("ammoShotgun_m", 7);
				PlayerPrefs.SetInt ("ammoShotgun_k", 7*14);
			} else if (nazwaNabojuDoKupna == "m16") {
				PlayerPrefs.SetInt ("ammoM16_m", 30);
				PlayerPrefs.SetInt ("ammoM16_k", 30*3);
			} else if (nazwaNabojuDoKupna == "minigun") {
				PlayerPrefs.SetInt ("ammoMinigun_m", 100);
				PlayerPrefs.SetInt ("ammoMinigun_k", 100);
			} else if (nazwaNabojuDoKupna == "tesla") {
				PlayerPrefs.SetInt ("ammoTesla_m", 100);
			}else if (nazwaNabojuDoKupna == "trucizna") {
				PlayerPrefs.SetInt ("0,0,0,0_count", 5);
			}else if (nazwaNabojuDoKupna == "miotacz") {
				PlayerPrefs.SetInt ("ammoMiotacz_m", 10);
			}else if (nazwaNabojuDoKupna == "noz") {
				PlayerPrefs.SetInt ("ammoNoz_m", 10);
			}else if (nazwaNabojuDoKupna == "koktajl") {
				PlayerPrefs.SetInt ("ammoKoktajl_m", 100);
			}else if (nazwaNabojuDoKupna == "c4") {
				PlayerPrefs.SetInt ("ammoC4_m", 100);
			}else if (nazwaNabojuDoKupna == "granat") {
				PlayerPrefs.SetInt ("ammoGranat_m", 100);
			}else if (nazwaNabojuDoKupna == "bazooka") {
				PlayerPrefs.SetInt ("ammoBazooka_m", 100);
			}else {
				return;
			}
			// Coins are taken only after the ammo values are written, and the same name is then
			// passed to ustawBron.
			odejmnijMonety ();
			gameCtrl.ustawBron (nazwaNabojuDoKupna);
		}

		/// <summary>
		/// Updates PlayerPrefs, monetyWartosc and the label, so a later kolekcjaMonet counts from
		/// the balance left.
		/// </summary>
		public static void odejmnijMonety()
		{
			// Starts from the stored balance: with 120 coins and a price of 50, 70 is written.
			int pobrane = PlayerPrefs.GetInt ("monety");
			pobrane -= ilePotrzebujeMonetDoKupna;
			monetyWartosc = pobrane;
			PlayerPrefs.SetInt ("monety", pobrane);
			monety.text = "x" + pobrane.ToString ();
		}
	}
}

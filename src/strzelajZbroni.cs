/*
 * Drives the player's attacks. strzelaj picks a behaviour from the weapon name in globalData.dane,
 * plays a character animation, sets the animator's "attack" flag, and then either starts a
 * repeating per-shot method or schedules one throw. The firearm shot methods spend ammunition
 * stored in PlayerPrefs, play a sound and effect, and call strzelil. strzelil raycasts from
 * pktWystrzalu and routes damage by the hit collider's tag or layer. przestanStrzelac clears the
 * flag and schedules koniecStrzelania, which cancels the repeating calls and lets strzelaj run
 * again. Loaded rounds live under "ammo<Name>_m" and the reserve under "ammo<Name>_k", and the
 * counter text and item tables are updated to match.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class strzelajZbroni : MonoBehaviour {

	/// <summary>
	/// Prefabs picked by index in rzutObiektu and stworzStrzale: 0 for noz, 1 for granat, 3 for the
	/// object stworzStrzale spawns, 4 for c4 and 5 for the bazooka projectile.
	/// </summary>
	public GameObject[] obiektyDoRzucania;
	/// <summary>
	/// Spawn position for thrown objects; its forward axis gives the push direction for every
	/// thrown object, including the bazooka projectile.
	/// </summary>
	public Transform pktUtworzeniaBroni;
	/// <summary>
	/// Reset to null at the start of rzutObiektu, so the shared push at its end only touches an
	/// object spawned during that call.
	/// </summary>
	private GameObject utworzonaBron;
	private Rigidbody RButworzonejBroni;
	/// <summary>
	/// True for every named case in strzelaj and false in default; koniecStrzelania only cancels
	/// invokes and stops the effect when it is true.
	/// </summary>
	private bool bronReczna;
	/// <summary>
	/// True for dlon, topor, katana and pila. It limits the raycast to 5 units and is passed on to
	/// przeciwnikCtrl.dostalZBroni.
	/// </summary>
	private bool bronTrzymanaWrece;
	/// <summary>
	/// Set when an attack starts and cleared only in koniecStrzelania; while it is true, strzelaj
	/// does nothing, so repeated calls cannot stack more InvokeRepeating timers.
	/// </summary>
	private bool juzMogeStrzelac;
    public Transform pktWystrzalu;
    /// <summary>
    /// Only the rocket's position comes from here; its rotation and push direction still come from
    /// pktUtworzeniaBroni.
    /// </summary>
    public Transform pktUtworzeniaRakiety;
    public Transform lowerTable;

	/// <summary>
	/// In each InvokeRepeating below, the first number is the delay and the second is the period in
	/// seconds. Example: pistolet fires at 0.07 s, then every 0.767 s until CancelInvoke. Play runs
	/// on the globalData.dane animator, while the attack bool is set on the instalujDane animator.
	/// </summary>
	public void strzelaj () {
		string nazwa = globalData.dane.nazwaAktualnejBroni;
		if (!juzMogeStrzelac) {
			juzMogeStrzelac = true;
				switch (nazwa) {
				case "dlon": 
					bronReczna = true;
					bronTrzymanaWrece = true;
                    globalData.dane.animatorGlownejPostaci.Play("rzut_anim");
                    // dlon reuses dzwiekTopor and rzut_anim, so its ready flag also waits for the
                    // throw animation to end.
                    InvokeRepeating ("dzwiekTopor", 0f, 1.04f);
                    instalujDane.getInstance.animatorGlownejPostaci.SetBool ("attack", true);
                   
                    break;
                    
				case "pistolet": 
					bronReczna = true;
					bronTrzymanaWrece = false;
                    globalData.dane.animatorGlownejPostaci.Play("pistolet_anim");
                    InvokeRepeating ("dzwiekPistoletu", 0.07f, 0.767f);
                    instalujDane.getInstance.animatorGlownejPostaci.SetBool ("attack", true);
                  
					break;
				case "shotgun": 
					bronReczna = true;
					bronTrzymanaWrece = false;
                    globalData.dane.animatorGlownejPostaci.Play("shotgun_anim");
                    InvokeRepeating ("dzwiekShotguna", 0.07f, 0.4f);
                    instalujDane.getInstance.animatorGlownejPostaci.SetBool ("attack", true);
                   
					break;
				case "m16": 
					bronReczna = true;
					bronTrzymanaWrece = false;
                    globalData.dane.animatorGlownejPostaci.Play("minigun_anim");
                    InvokeRepeating ("dzwiekM16", 0.07f, 0.783f);
                    instalujDane.getInstance.animatorGlownejPostaci.SetBool ("attack", true);
                   
					break;
				case "minigun": 
					bronReczna = true;
					bronTrzymanaWrece = false;
                    globalData.dane.animatorGlownejPostaci.Play("minigun_anim");
                    InvokeRepeating ("dzwiekMinigun", 0f, 1.4f);
                    instalujDane.getInstance.animatorGlownejPostaci.SetBool ("attack", true);
                  
					break;
				case "tesla": 
					bronReczna = true;
					bronTrzymanaWrece = false;
                    globalData.dane.animatorGlownejPostaci.Play("pistolet_anim");
                    InvokeRepeating ("dzwiekTesla", 0f, 1.04f);
                    instalujDane.getInstance.animatorGlownejPostaci.SetBool ("attack", true);
                   
					break;
				case "topor": 
					bronReczna = true;
					bronTrzymanaWrece = true;
                    globalData.dane.animatorGlownejPostaci.Play("rzut_anim");
                    InvokeRepeating ("dzwiekTopor", 0f, 1.04f);
                    instalujDane.getInstance.animatorGlownejPostaci.SetBool ("attack", true);
                  
					break;
				case "katana": 
					bronReczna = true;
					bronTrzymanaWrece = true;
                    globalData.dane.animatorGlownejPostaci.Play("rzut_anim");
                    InvokeRepeating ("dzwiekKatana", 0f, 1.04f);
                    instalujDane.getInstance.animatorGlownejPostaci.SetBool ("attack", true);
                   
					break;
				case "pila": 
					bronReczna = true;
					bronTrzymanaWrece = true;
                    globalData.dane.animatorGlownejPostaci.Play("rzut_anim");
                    InvokeRepeating ("dzwiekPila", 0f, 1.04f);
                    instalujDane.getInstance.animatorGlownejPostaci.SetBool ("attack", true);
                   
					break;
                case "miotacz":
                    bronReczna = true;
                    bronTrzymanaWrece = false;
                    globalData.dane.animatorGlownejPostaci.Play("minigun_anim");
                    InvokeRepeating ("dzwiekMiotacz", 0f, 0.5f);
                    instalujDane.getInstance.animatorGlownejPostaci.SetBool ("attack", true);
                    break;
				// Covers bazooka and every thrown weapon. bronReczna is false here, so
				// koniecStrzelania will not cancel the single scheduled rzutObiektu.
				default:
				bronReczna = false;
				bronTrzymanaWrece = false;
                if (globalData.dane.nazwaAktualnejBroni == "bazooka")
                {
                    globalData.dane.animatorGlownejPostaci.Play("shotgun_anim");
                    
                } 
                else
                {
                    globalData.dane.animatorGlownejPostaci.Play("rzut_anim");
                    globalData.dane.gameCtrl.wlaczDzwiek(6);
                }

                // The throw fires 0.3 s after the call for bazooka and 0.5 s for everything else;
                // for non-bazooka weapons, sound 6 has already played at the start.
                if (globalData.dane.nazwaAktualnejBroni == "bazooka")
                    Invoke("rzutObiektu", 0.3f);
                else
                    Invoke("rzutObiektu", 0.5f);
				instalujDane.getInstance.animatorGlownejPostaci.SetBool ("attack", true);
					break;
				}
		}
	}

    /// <summary>
    /// Stopping before playing restarts the effect for each shot.
    /// </summary>
    private void wlaczEfektOgnia()
    {
        globalData.dane.efektBroni.Stop();
        globalData.dane.efektBroni.Play();
    }

	/// <summary>
	/// Called from outside, from an empty magazine in a shot method, and at the end of rzutObiektu.
	/// The repeating shot calls keep running until koniecStrzelania cancels them 0.15 s later.
	/// </summary>
	public void przestanStrzelac () {
		instalujDane.getInstance.animatorGlownejPostaci.SetBool ("attack", false);
        if (globalData.dane.nazwaAktualnejBroni != "bazooka")
        {
            // Runs zatrzymajDzwiek on gameCtrl after 0.47 s; for bazooka, no sound stop is
            // scheduled.
            globalData.dane.gameCtrl.Invoke("zatrzymajDzwiek", 0.47f);
        }
        if (globalData.dane.efektBroni != null)
        {
            globalData.dane.efektBroni.Stop();
            globalData.dane.efektBroni.Clear();
        }
		Invoke("koniecStrzelania", 0.15F);
	}

	/// <summary>
	/// CancelInvoke with no arguments drops every pending Invoke on this component, not just the
	/// shot timer.
	/// </summary>
	private void koniecStrzelania () {
		if (bronReczna) {
			CancelInvoke();
            if (globalData.dane.efektBroni != null)
            {
                globalData.dane.efektBroni.Stop();
            }
            instalujDane.getInstance.animatorGlownejPostaci.SetBool ("attack", false);
		}
		// The ready flag is cleared only when the main animator's layer 0 is not in rzut_anim.
		// While a throw animation plays, juzMogeStrzelac stays true and strzelaj ignores further
		// calls; it is checked again every 0.15 s until the animation has ended.
		if (globalData.dane.animatorGlownejPostaci.GetCurrentAnimatorStateInfo(0).IsName("rzut_anim") != true) {
			juzMogeStrzelac = false;
		} else {
			Invoke("koniecStrzelania", 0.15F);
		}
	}

	/// <summary>
	/// Fires one round while the magazine holds any. When it is empty, it reloads if the reserve
	/// has rounds, and it stops in either case, so a new strzelaj call is needed to fire again.
	/// </summary>
	private void dzwiekPistoletu () {
        if (PlayerPrefs.GetInt("ammoPistolet_m") > 0)
        {
            aktualnijAmmoBroni ("Pistolet");
            globalData.dane.gameCtrl.wlaczDzwiek (1);
            wlaczEfektOgnia();
            strzelil();
        }
        else
        {
            if (PlayerPrefs.GetInt("ammoPistolet_k") > 0)
            {
                // The magazine size passed here is 20. Up to that many rounds are taken from the
                // reserve and become the new magazine count.
                przeladujAmmo("Pistolet", 20);
                przestanStrzelac();
            }
            else
            {
                przestanStrzelac();
            }
        }
	}

	/// <summary>
	/// Same flow as the pistol, with a magazine of 7 and sound 2.
	/// </summary>
	private void dzwiekShotguna () {
        if (PlayerPrefs.GetInt("ammoShotgun_m") > 0)
        {
            aktualnijAmmoBroni ("Shotgun");
            globalData.dane.gameCtrl.wlaczDzwiek (2);
            wlaczEfektOgnia();
            strzelil();
        }
        else
        {
            if (PlayerPrefs.GetInt("ammoShotgun_k") > 0)
            {
                przeladujAmmo("Shotgun", 7);
                przestanStrzelac();
            }
            else
            {
                przestanStrzelac();
            }
        }
	}

	/// <summary>
	/// Same flow as the pistol, with a magazine of 30 and sound 3.
	/// </summary>
	private void dzwiekM16 () {
        if (PlayerPrefs.GetInt("ammoM16_m") > 0)
        {
            aktualnijAmmoBroni ("M16");
            globalData.dane.gameCtrl.wlaczDzwiek (3);
            wlaczEfektOgnia();
            strzelil();
        }
        else
        {
            if (PlayerPrefs.GetInt("ammoM16_k") > 0)
            {
                przeladujAmmo("M16", 30);
                przestanStrzelac();
            }
            else
            {
                przestanStrzelac();
            }
        }
	}

	/// <summary>
	/// Here the stop runs before the reload; each only sets flags, schedules calls or writes
	/// counts, so the end state is the same either way.
	/// </summary>
	private void dzwiekMinigun () {
        if (PlayerPrefs.GetInt("ammoMinigun_m") > 0)
        {
            aktualnijAmmoBroni ("Minigun");
            globalData.dane.gameCtrl.wlaczDzwiek (4);
            wlaczEfektOgnia();
            strzelil();
        }
        else
        {
            if (PlayerPrefs.GetInt("ammoMinigun_k") > 0)
            {
                przestanStrzelac();
                przeladujAmmo("Minigun", 100);
            }
            else
            {
                przestanStrzelac();
            }
        }
	}

	/// <summary>
	/// Has no reserve or reload: an empty count only stops firing. aktualnijAmmo shows a single
	/// number, with no "/reserve".
	/// </summary>
	private void dzwiekTesla () {
        if (PlayerPrefs.GetInt("ammoTesla_m") > 0)
        {
            aktualnijAmmo ("Tesla");
            globalData.dane.gameCtrl.wlaczDzwiek (5);
            wlaczEfektOgnia();
            strzelil();
        }
        else
        {
            przestanStrzelac();
        }
	}

    /// <summary>
    /// Same as tesla, with sound 7; strzelil passes true as the third argument to dostalZBroni for
    /// this weapon.
    /// </summary>
    private void dzwiekMiotacz () {
        if (PlayerPrefs.GetInt("ammoMiotacz_m") > 0)
        {
            aktualnijAmmo ("Miotacz");
            globalData.dane.gameCtrl.wlaczDzwiek (7);
            wlaczEfektOgnia();
            strzelil();
        }
        else
        {
            przestanStrzelac();
        }
    }

	/// <summary>
	/// Melee ticks use no ammunition; strzelil limits their reach to 5 units because
	/// bronTrzymanaWrece is true.
	/// </summary>
	private void dzwiekTopor () {
		globalData.dane.gameCtrl.wlaczDzwiek (6);
		strzelil();
	}

	private void dzwiekKatana () {
		globalData.dane.gameCtrl.wlaczDzwiek (6);
		strzelil();
	}

	private void dzwiekPila () {
		globalData.dane.gameCtrl.wlaczDzwiek (8);
		strzelil();
	}

	/// <summary>
	/// Runs once per throw, scheduled by strzelaj. Each branch checks its own count, spawns a
	/// prefab and decrements the count.
	/// </summary>
	private void rzutObiektu () {
		utworzonaBron = null;
		if (globalData.dane.nazwaAktualnejBroni == "noz") {
            if (PlayerPrefs.GetInt("ammoNoz_m") > 0)
            {
                // The rotation is copied from the spawn point, so the object faces its throw; it
                // gets 3000 here and 1000 more at the end, for 4000 in total.
                utworzonaBron = Instantiate(obiektyDoRzucania[0], pktUtworzeniaBroni.position, Quaternion.identity);
                utworzonaBron.transform.rotation = pktUtworzeniaBroni.rotation;
                RButworzonejBroni = utworzonaBron.GetComponent<Rigidbody>();
                RButworzonejBroni.AddForce(pktUtworzeniaBroni.transform.TransformDirection(Vector3.forward) * 3000);
                aktualnijAmmo("Noz");
            }
            else
            {
                // Shows a message in the info text, cleared after 2 s by clearInfo; the early
                // return skips przestanStrzelac.
                mainCharacterCtrl.getInstance.info.text = "你需要更多的石头来投掷";
                Invoke("clearInfo", 2.0f);
                return;
            }
		} 
		else if(globalData.dane.nazwaAktualnejBroni == "granat") {
            if (PlayerPrefs.GetInt("ammoGranat_m") > 0)
            {
                // Spawned with identity rotation and pushed only by the shared 1000 at the end.
                utworzonaBron = Instantiate(obiektyDoRzucania[1], pktUtworzeniaBroni.position, Quaternion.identity);
                aktualnijAmmo("Granat");
            }
		} 
        else if (globalData.dane.nazwaAktualnejBroni == "koktajl")
        {
            // The count is read straight from this key; with zero, nothing spawns and only the
            // stop at the end runs.
            if (PlayerPrefs.GetInt("2,2,2,1,0,0_count") > 0)
            {
                stworzStrzale();
                aktualnijAmmo("Koktajl");
            }
        }
        else if (globalData.dane.nazwaAktualnejBroni == "trucizna")
        {
            if (PlayerPrefs.GetInt("0,0,0,0_count") > 0)
            {
                stworzStrzale();
                aktualnijAmmo("Trucizna");
            }
            else
            {
                mainCharacterCtrl.getInstance.info.text = "你需要更多的箭来射击";
                Invoke("clearInfo", 2.0f);
                return;
            }
        }
		else if(globalData.dane.nazwaAktualnejBroni == "c4") {
            if (PlayerPrefs.GetInt("ammoC4_m") > 0)
            {
                utworzonaBron = Instantiate(obiektyDoRzucania[4], pktUtworzeniaBroni.position, Quaternion.identity);
                aktualnijAmmo("C4");
            }
		} 
        else if (globalData.dane.nazwaAktualnejBroni == "bazooka" && PlayerPrefs.GetInt("ammoBazooka_m") > 0)
        {
                globalData.dane.gameCtrl.wlaczDzwiek (10);
                utworzonaBron = Instantiate(obiektyDoRzucania[5], pktUtworzeniaRakiety.position, Quaternion.identity);
                utworzonaBron.transform.rotation = pktUtworzeniaBroni.rotation;
                RButworzonejBroni = utworzonaBron.GetComponent<Rigidbody>();
                // The return below means the rocket gets only this 6000 push.
                RButworzonejBroni.AddForce(pktUtworzeniaBroni.transform.TransformDirection(Vector3.forward) * 6000);
                aktualnijAmmo("Bazooka");
            przestanStrzelac();
            return;
        }
		// Noz, granat, koktajl, trucizna and c4 all reach this shared push of 1000 along the spawn
		// point's forward axis, so it also applies to the arrow already pushed with 6000 in
		// stworzStrzale. A fired bazooka returns early and never gets here; with an empty count
		// nothing was thrown, and only the stop runs.
		if (utworzonaBron) {
			RButworzonejBroni = utworzonaBron.GetComponent<Rigidbody>();
			RButworzonejBroni.AddForce(pktUtworzeniaBroni.transform.TransformDirection(Vector3.forward) * 1000);
		}
        przestanStrzelac();
	}

    /// <summary>
    /// Sets the x angle to -270 and copies y and z from the character, then pushes 6000 along the
    /// spawn point's forward axis.
    /// </summary>
    private void stworzStrzale()
    {
        utworzonaBron = Instantiate(obiektyDoRzucania[3], pktUtworzeniaBroni.position, Quaternion.identity);
        utworzonaBron.transform.eulerAngles = new Vector3(-270, mainCharacterCtrl.getInstance.transform.eulerAngles.y, mainCharacterCtrl.getInstance.transform.eulerAngles.z);
        RButworzonejBroni = utworzonaBron.GetComponent<Rigidbody>();
        RButworzonejBroni.AddForce(pktUtworzeniaBroni.transform.TransformDirection(Vector3.forward) * 6000);

        //shoot the bow
    }

    private void clearInfo () {
        mainCharacterCtrl.getInstance.info.text = string.Empty;
    }

	/// <summary>
	/// The amount handed to non-przeciwnik targets hit in strzelil: dlon 9, topor 17, katana 13,
	/// pila 25, and 5 for any other weapon.
	/// </summary>
	private int returnAmountToDiv () {
		string nazwa = globalData.dane.nazwaAktualnejBroni;
		switch (nazwa) {
		case "dlon": return 9;
		case "topor": return 17;
		case "katana": return 13;
		case "pila": return 25;
		}
		return 5;
	}

	/// <summary>
	/// Called once per shot tick; the range is unlimited, or 5 units for melee weapons.
	/// </summary>
	private void strzelil () {
		float distance = Mathf.Infinity;
		if (bronTrzymanaWrece)
			distance = 5f;
		RaycastHit hitInfo;
		// The bool result is ignored; hitInfo.collider stays null when nothing is hit, and that is
		// what the next check relies on.
		Physics.Raycast(pktWystrzalu.position, pktWystrzalu.TransformDirection(Vector3.forward), out hitInfo, distance);
        if (hitInfo.collider != null)
        {
            print(hitInfo.collider.tag);
            if (hitInfo.collider.tag == "przeciwnik")
            {
                przeciwnikCtrl przeciwnik = hitInfo.collider.GetComponent<przeciwnikCtrl>();
                if (globalData.dane.nazwaAktualnejBroni == "miotacz")
                {
                    przeciwnik.dostalZBroni (hitInfo.point, bronTrzymanaWrece, true, hitInfo.collider.gameObject);
                }
                else
                {
                    przeciwnik.dostalZBroni (hitInfo.point, bronTrzymanaWrece, false, hitInfo.collider.gameObject);
                }
            } 
            else if (hitInfo.collider.tag == "enemy")
            {
                // For "enemy" the handler sits on the parent transform; the first of the three
                // components found receives the amount.
                if (hitInfo.transform.parent.GetComponent<enemyCtrlSingle>() != null)
                {
                    hitInfo.transform.parent.GetComponent<enemyCtrlSingle>().atakowany(returnAmountToDiv());
                }
                else if(hitInfo.transform.parent.GetComponent<jaskiniowiecPterodaktyl>() != null)
                {
                    hitInfo.transform.parent.GetComponent<jaskiniowiecPterodaktyl>().deductHp(returnAmountToDiv());
                }
                    else if (hitInfo.transform.parent.GetComponent<fishCtrl>() != null)
                        hitInfo.transform.parent.GetComponent<fishCtrl>().atakowany(returnAmountToDiv());
            } 
            else if(hitInfo.collider.tag == "roslina_div")
            {
                // Starts the hitten coroutine by name, with the weapon amount as its argument.
                hitInfo.collider.GetComponent<roslinaDiv>().StartCoroutine("hitten", returnAmountToDiv());
            }
            else if (hitInfo.collider.gameObject.layer == 14)
            {//skala layer 14
                hitInfo.collider.GetComponent<skalaCtrl>().StartCoroutine("uderz", hitInfo.point);
            } else if (hitInfo.collider.tag == "wazka") {
                // The attack coroutine restarts only if the insect is not already attacking, but
                // it loses HP on every hit.
                owadCtrl owadToAttack = hitInfo.collider.transform.parent.GetComponent<owadCtrl> ();
                if (!owadToAttack.attacking) {
                    owadToAttack.StopAllCoroutines ();
                    owadToAttack.StartCoroutine ("attack");
                }
                owadToAttack.deductHp (returnAmountToDiv ());
            } else if (hitInfo.collider.tag == "kwiatek") {
                // Every direct child is turned to 90 degrees about x and moved to local y 0.1.
                foreach (Transform item in hitInfo.collider.transform) {
                    item.eulerAngles = Vector3.right * 90;
                    item.transform.localPosition = new Vector3(item.transform.localPosition.x, 0.1f, item.transform.localPosition.z);
                }
            }
        }
	}

	/// <summary>
	/// Subtracts one from a single count and shows it without a reserve. Example: ammoNoz_m 3
	/// becomes 2, and item_kamien_klocek_count is also set to 2 before the table refresh.
	/// </summary>
	private void aktualnijAmmo (string bron) {
        if (bron == "Trucizna")
        {
            // These two weapons spend their table item count directly, and the table refresh can
            // remove the item at zero.
            PlayerPrefs.SetInt("0,0,0,0_count", PlayerPrefs.GetInt("0,0,0,0_count") - 1);
            globalData.dane.ammoCount.text = PlayerPrefs.GetInt("0,0,0,0_count").ToString();
            updateInfoInTable("0,0,0,0_count", "0,0,0,0");
        }
        else if (bron == "Koktajl")
        {
            PlayerPrefs.SetInt("2,2,2,1,0,0_count", PlayerPrefs.GetInt("2,2,2,1,0,0_count") - 1);
            globalData.dane.ammoCount.text = PlayerPrefs.GetInt("2,2,2,1,0,0_count").ToString();
            updateInfoInTable("2,2,2,1,0,0_count", "2,2,2,1,0,0");
        }
        else
        {
            int ile = PlayerPrefs.GetInt("ammo" + bron + "_m");
            ile -= 1;
            PlayerPrefs.SetInt("ammo" + bron + "_m", ile);
            globalData.dane.ammoCount.text = ile.ToString();
            if (bron == "Noz")
            {
                PlayerPrefs.SetInt("item_kamien_klocek_count", PlayerPrefs.GetInt("ammoNoz_m"));
                updateInfoInTable("item_kamien_klocek_count", "item_kamien_klocek");
            }
        }
	}

    /// <summary>
    /// At zero, deletes the count key, switches the weapon to dlon, and destroys the first matching
    /// icon in each table. Otherwise it writes the count into the Text on that icon's child 1. The
    /// icon is child 0 of a slot's first child in tabelaItemow2, and child 1 in tabelaItemowDolna.
    /// </summary>
    private void updateInfoInTable(string itemNameCount, string itemName)
    {
        if (PlayerPrefs.GetInt(itemNameCount) == 0)
        {
            PlayerPrefs.DeleteKey(itemNameCount);
            globalData.dane.gameCtrl.ustawBron ("dlon");
            for (int i = 0; i < globalData.dane.tabelaItemow2.childCount; i++)
            {
                if (globalData.dane.tabelaItemow2.GetChild(i).GetChild(0).childCount > 0 && globalData.dane.tabelaItemow2.GetChild(i).GetChild(0).GetChild(0).name == itemName)
                {
                    Destroy(globalData.dane.tabelaItemow2.GetChild(i).GetChild(0).GetChild(0).gameObject);
                    break;
                }
            }
            for (int i = 0; i < globalData.dane.tabelaItemowDolna.childCount; i++)
            {
                if (globalData.dane.tabelaItemowDolna.GetChild(i).GetChild(0).childCount > 1 && globalData.dane.tabelaItemowDolna.GetChild(i).GetChild(0).GetChild(1).name == itemName)
                {
                    Destroy(globalData.dane.tabelaItemowDolna.GetChild(i).GetChild(0).GetChild(1).gameObject);
                    break;
                }
            }
            Debug.Break();
        }
        else
        {
            for (int i = 0; i < globalData.dane.tabelaItemow2.childCount; i++)
            {
                if (globalData.dane.tabelaItemow2.GetChild(i).GetChild(0).childCount > 0 && globalData.dane.tabelaItemow2.GetChild(i).GetChild(0).GetChild(0).name == itemName)
                {
                    globalData.dane.tabelaItemow2.GetChild(i).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = PlayerPrefs.GetInt(itemNameCount).ToString();
                    break;
                }
            }
            for (int i = 0; i < globalData.dane.tabelaItemowDolna.childCount; i++)
            {
                if (globalData.dane.tabelaItemowDolna.GetChild(i).GetChild(0).childCount > 1 && globalData.dane.tabelaItemowDolna.GetChild(i).GetChild(0).GetChild(1).name == itemName)
                {
                    globalData.dane.tabelaItemowDolna.GetChild(i).GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().text = PlayerPrefs.GetInt(itemNameCount).ToString();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Firearm counter, shown as "loaded/reserve". Random.Range with ints excludes the upper bound,
    /// so minigun loses 2 to 9 per tick. Example: 3 loaded minus 7 gives -4; the next tick sees a
    /// count that is not above 0 and reloads, which sets the magazine anew.
    /// </summary>
    private void aktualnijAmmoBroni (string bron) {
        int ile = PlayerPrefs.GetInt("ammo" + bron + "_m");
        if (bron == "Minigun")
        {
            ile -= UnityEngine.Random.Range(2,10);
        }
        else
        {
            ile -= 1;
        }
		PlayerPrefs.SetInt("ammo" + bron + "_m", ile);
        globalData.dane.ammoCount.text = ile + "/" + PlayerPrefs.GetInt("ammo" + bron + "_k");
	}

	/// <summary>
	/// Up to ileDodac is taken from the reserve and the magazine is set to it, not topped up.
	/// Example: reserve 15 and an M16 reload of 30 leaves the reserve at 0 and the magazine at
	/// 15.
	/// </summary>
	private void przeladujAmmo (string bron, int ileDodac) {
		// Sound 13 plays on every reload call.
		globalData.dane.gameCtrl.wlaczDzwiek (13);
		int ileMozna = PlayerPrefs.GetInt ("ammo" + bron + "_k");
		ileDodac = Mathf.Min (ileDodac, ileMozna);
		ileMozna = ileMozna - ileDodac;
		PlayerPrefs.SetInt ("ammo" + bron + "_k", ileMozna);
		PlayerPrefs.SetInt ("ammo" + bron + "_m", ileDodac);
		// Read back from PlayerPrefs, so the counter shows the stored value.
		int ileMa = PlayerPrefs.GetInt ("ammo" + bron + "_m");
		globalData.dane.ammoCount.text = ileMa + "/" + ileMozna;
	}

}

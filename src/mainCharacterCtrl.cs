/*
 * Drives the local player character: picks the chosen model, moves it with a CharacterController,
 * and handles jumps, a jetpack toggle, idle health regeneration and falling out of the level.
 * OnEnable resets the session counters and activates the model stored under "pokemon". Start then
 * waits for instalujDane.getInstance before connecting that model's animator and weapon mount.
 * FixedUpdate picks walking, jetpack flight or idle. It shares the trwaSkok and jetpackBool flags
 * with the lecDoGory coroutine, podskok and jetpack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class mainCharacterCtrl : MonoBehaviour {

    public CharacterController _rBody;
    public float _speedMovement;
    GameObject mainCamera;
    public float rotateSpeed;
    RaycastHit hit;
    public GameObject skok;
    bool jetpackBool;

    public GameObject cameraDie;
    public GameObject UIGry;

    float yPos;
	float wartoscPodskoku;
    bool trwaSkok;
    public GameObject meat;
    public GameObject[] enemy;

    /// <summary>
    /// Set in OnEnable to the most recently enabled instance.
    /// </summary>
    public static mainCharacterCtrl getInstance;

    public AudioClip clip;

    /// <summary>
    /// Seconds of standing still left before regeneration starts; walking sets it back to 5.
    /// </summary>
    private float timeToRegenerate = 5f;


    public Text info;

	public GameObject[] pokemons = new GameObject[4];
	public Transform bronie;
    public Transform family;
    void OnEnable()
    {
        getInstance = this;
        _rBody = GetComponent<CharacterController>();
        PlayerPrefs.SetInt("expGained", 0);
        PlayerPrefs.SetInt("coinsEarned", 0);
        PlayerPrefs.SetInt("killedEnemies",0);
		// The "pokemon" index, default 0, selects both the model in pokemons and the matching
		// child of family, so it must be valid for both.
		pokemons[PlayerPrefs.GetInt("pokemon",0)].SetActive(true);
        family.GetChild(PlayerPrefs.GetInt("pokemon", 0)).gameObject.SetActive(true);
	}
	IEnumerator Start () {

        //Odpalam dopiero po załadowaniu postaci.
        yield return new WaitUntil(() => instalujDane.getInstance != null); 
        // The global reference and the one in instalujDane both point at the chosen model's
        // Animator, which FixedUpdate uses for "biegnie".
        globalData.dane.animatorGlownejPostaci = instalujDane.getInstance.animatorGlownejPostaci = pokemons[PlayerPrefs.GetInt("pokemon",0)].GetComponent<Animator>();
		bronie.SetParent(pokemons[PlayerPrefs.GetInt("pokemon",0)].GetComponent<weaponsPokemon>().w);
        switch(PlayerPrefs.GetInt("pokemon", 0))
        {
            case 0:
                break;
            case 1:
            // Only model 1 gets a fixed weapon offset; other indexes keep the local position that
            // SetParent produced.
            bronie.localPosition = new Vector3(-0.96f, -0.47f, -0.94f);
                break;
        }
	}

    void FixedUpdate()
    {
        //Pobranie ruchu z "joysticka"
        Vector3 move = new Vector3(CnControls.CnInputManager.GetAxis("Horizontal"), CnControls.CnInputManager.GetAxis("Vertical"), 0);



        //Sprawdzamy czy wciśnięta klawiatura jest spacją, jeżeli tak odpalamy metodę skoku.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            podskok();
        }
        //Gdy skrótmagnitude jest bardziej dużo ponad 0 to wykonujemy kod
        if (move.sqrMagnitude > 0.001f && !jetpackBool)
        {
            // Walking cancels any running regeneration and restarts the 5 s idle countdown.
            timeToRegenerate = 5;
            if (IsInvoking("regenerateLive"))
            {
                CancelInvoke("regenerateLive");
            }
            if (!globalData.dane.animatorGlownejPostaci.GetBool("biegnie"))
            {
                globalData.dane.animatorGlownejPostaci.SetBool("biegnie", true);
            }
            _rBody.SimpleMove(transform.TransformDirection(move.x, 0, move.y) * _speedMovement);
            

                if (!trwaSkok)
                {
                    // The extra downward push keeps the controller on the ground; it is skipped
                    // while lecDoGory is lifting the player.
                    _rBody.Move(Vector3.down * 9.81f * Time.deltaTime);
                }
        }
        else if (move.sqrMagnitude > 0.001f && jetpackBool)
        {
            if (!globalData.dane.animatorGlownejPostaci.GetBool("biegnie"))
            {
                globalData.dane.animatorGlownejPostaci.SetBool("biegnie", true);
            }
            // In jetpack mode movement follows the camera, scaled by 0.25 per step, with no
            // _speedMovement and no downward push.
            _rBody.Move(Camera.main.transform.TransformDirection(move.x, 0, move.y) * 0.25f);
        }else if(!jetpackBool)
        {
            // Idle and not in the jetpack: once 5 s have passed without walking, regenerateLive
            // starts and repeats every 0.5 s.
            timeToRegenerate -= Time.deltaTime;
            if(timeToRegenerate <= 0 && !IsInvoking("regenerateLive"))
            {
                InvokeRepeating("regenerateLive", 0, 0.5f);
            }
            if (globalData.dane.animatorGlownejPostaci != null)
            {
                if (globalData.dane.animatorGlownejPostaci.GetBool("biegnie"))
                {
                    globalData.dane.animatorGlownejPostaci.SetBool("biegnie", false);
                }
                if (!trwaSkok)
                {
                    _rBody.Move(Vector3.down * 9.81f * Time.deltaTime);
                }
            }
        }
        //Gdy pozycja y spadnie poniżej powierzchni, to wykonuje się poniżej kod.
		if (transform.position.y <= globalData.dane.ponizejPowierzchni) {
			// Passes minus the current hp to hpGracza.
			globalData.dane.hpGracza(-globalData.dane.hpWartosc);
			return;
		}


    }

    void regenerateLive()
    {
        // Adds 1 hp per 0.5 s tick up to 500, e.g. going from 400 to 500 takes 100 ticks, about 50
        // s; at 500 the repeat cancels itself.
        if(globalData.dane.hpWartosc < 500)
        {
            globalData.dane.hpWartosc += 1;
            globalData.dane.hp.text = globalData.dane.hpWartosc.ToString() + " 生命";
        }else
        {
            CancelInvoke("regenerateLive");
        }
    }

	IEnumerator lecDoGory()
	{
        trwaSkok = true;
        // yPos grows by half the step time each step, and the whole yPos is added to the height,
        // so the climb speeds up. With 0.02 s steps, yPos grows 0.01 per step, so a 0.3 jump lasts
        // about 30 steps and lifts the player roughly 5 units.
        while(yPos <= wartoscPodskoku)
        {
            yPos += Time.deltaTime / 2;
            transform.position = new Vector3 (transform.position.x, transform.position.y + yPos, transform.position.z);
            yield return new WaitForFixedUpdate();
        }
        trwaSkok = false;
        yPos = 0;
	}

	public void podskok()
	{
		// Only a grounded controller may jump, so presses in the air start no new lift.
		if (_rBody.isGrounded == true) {
			wartoscPodskoku = 0.3f;
			StartCoroutine ("lecDoGory");
		}
	}

    public void jetpack()
    {
        // The target is 0.5 on both toggles. Turning the jetpack on starts one lift and hides
        // skok; turning it off shows skok again.
        wartoscPodskoku = 0.5f;
        if (!jetpackBool)
        {
            StartCoroutine("lecDoGory");
            skok.SetActive(false);
        }else
        {
            skok.SetActive(true);
        }
        jetpackBool = !jetpackBool;
    }
}

/*
 * Enemy with three behaviours chosen in Start. With a NavMeshAgent and jaskiniowiec set, it chases
 * and attacks at once, within 6 units. With an agent and jaskiniowiec unset, it patrols back and
 * forth while the player is inside its trigger. Without an agent and with jaskiniowiec false, the
 * player entering the trigger starts the fly swing. Entering the trigger shows the first child;
 * exiting hides it and stops the matching coroutine. deductHp flashes the skin red through
 * changeTex, and at zero hp it stops everything, plays "die" and drops the first child under
 * physics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
public class owadCtrl : MonoBehaviour {

    private bool inTrigger;
    private bool prawazka;
    private Animator anim;

    private Vector3 startPos;
    private NavMeshAgent nma;

    private SkinnedMeshRenderer smr;

    [HideInInspector]
    public bool attacking;
    int hp = 100;
    public bool jaskiniowiec;
    float rDist = 10f;
    /// <summary>
    /// anim, nma and smr are assigned only when a NavMeshAgent exists, and deductHp and the
    /// coroutines rely on them.
    /// </summary>
    void Start() {
        if (GetComponent<NavMeshAgent>() != null) {
            anim = transform.GetChild(0).GetComponent<Animator>();
            nma = GetComponent<NavMeshAgent>();
            startPos = transform.position;
            smr = transform.GetChild(0).GetChild(1).GetComponent<SkinnedMeshRenderer>();

            if (!jaskiniowiec) {
                prawazka = true;
            }
            else if (jaskiniowiec) {
                rDist = 6f;
                GetComponent<SphereCollider>().enabled = false;
                StartCoroutine("attack");
            }
        }

    }

    void OnTriggerEnter(Collider coll) {
        if (coll.tag == "Player") {
            transform.GetChild(0).gameObject.SetActive(true);
            inTrigger = true;
            // With an agent, Start always sets prawazka or jaskiniowiec, so fly only starts on
            // objects without one.
            if (!prawazka && !jaskiniowiec) {
                StartCoroutine("fly");
            }
            else if (prawazka) {
                StartCoroutine("walk");
            }

        }
    }

    void OnTriggerExit(Collider coll) {
        if (coll.tag == "Player") {
            transform.GetChild(0).gameObject.SetActive(false);
            inTrigger = false;
            if (!prawazka && !jaskiniowiec) {
                StopCoroutine("fly");
            }
            else if (prawazka) {
                // Leaving stops patrol and any running attack; a hit flash still fades out.
                StopCoroutine("walk");
                StopCoroutine("attack");
                attacking = false;
            }
        }
    }

    IEnumerator fly() {
        Vector3 swingCenter = transform.position;
        while (inTrigger) {
            if(Mathf.Cos(Time.timeSinceLevelLoad/2f) > 0.98f) {
                transform.GetChild(0).eulerAngles = new Vector3(transform.GetChild(0).eulerAngles.x, 180, transform.GetChild(0).eulerAngles.z);
            }
            else if (Mathf.Cos(Time.timeSinceLevelLoad / 2f)< -0.98f) {
                transform.GetChild(0).eulerAngles = new Vector3(transform.GetChild(0).eulerAngles.x, 0, transform.GetChild(0).eulerAngles.z);
            }
            // The swing is ±20 units on x around the position at trigger entry, with a period of
            // about 12.6 s and a bob of sin(10t)*2 on y; the first child turns to face back when
            // |cos(t/2)| exceeds 0.98.
            transform.position = swingCenter + new Vector3(Mathf.Cos(Time.timeSinceLevelLoad / 2f) * 20f, Mathf.Sin(Time.timeSinceLevelLoad * 10f) * 2f, 0);
            yield return null;
        }
        
    }
    IEnumerator walk() {

        while (true) {
            nma.SetDestination(startPos + transform.forward * 50);

            yield return new WaitUntil(() => nma.remainingDistance <= 0.5f);
            // The return leg is measured from the current position, not from startPos, so it
            // targets 50 units behind wherever the agent stopped.
            nma.SetDestination(transform.position - transform.forward * 50);
            yield return new WaitUntil(() => nma.remainingDistance <= 0.5f);
            // Each cycle restarts the coroutine by name and then breaks, so StopCoroutine("walk")
            // can still end it.
            StartCoroutine("walk");
            break;
        }

    }

    public void deductHp(int amount) {
        // A dying insect takes no more hits, so death runs once.
        if (hp <= 0) return;

        StartCoroutine("changeTex");

        hp -= amount;
          

        if (hp <= 0) {
            StopAllCoroutines();
            anim.Play("die");
            // The added Rigidbody lets the first child fall under physics, and zniszcz is added to
            // this object with czasDoZniszczenia 2.
            transform.GetChild(0).gameObject.AddComponent<Rigidbody>();
            gameObject.AddComponent<zniszcz>();
            transform.GetComponent<zniszcz>().czasDoZniszczenia = 2f;
        }
    }

    IEnumerator attack() {

        while (true) {
            attacking = true;
            do {
                nma.SetDestination(mainCharacterCtrl.getInstance.transform.position);
                yield return null;
            } while (nma.remainingDistance >= rDist);
            nma.SetDestination(transform.position);
            yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
            transform.LookAt(mainCharacterCtrl.getInstance.transform);
            transform.GetChild(0).GetComponent<AudioSource>().Play();
            anim.Play("attack");
            // Integer Random.Range excludes the upper bound, so hpGracza receives -5, -4 or -3.
            globalData.dane.hpGracza(Random.Range(-5, -2));
            yield return new WaitForSeconds(Random.Range(0f, 1f));
            StartCoroutine("attack");
            break;

        }

    }

    IEnumerator changeTex() {
        smr.material.shader = Shader.Find("Legacy Shaders/Diffuse");
        smr.material.color = Color.red;
        while (true) {
            if (smr.material.color.g >= 1f) {
                smr.material.shader = Shader.Find("Mobile/Diffuse");
                break;
            }
            else {
                // Green and blue climb at 2 per second, so the red flash fades in about half a
                // second before Mobile/Diffuse is restored.
                smr.material.color = new Color(smr.material.color.r, Mathf.Clamp01(smr.material.color.g + Time.deltaTime * 2), Mathf.Clamp01(smr.material.color.b + Time.deltaTime * 2),1);
            }
            yield return null;
        }
        

        
    }
}

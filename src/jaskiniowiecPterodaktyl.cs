/*
 * Enemy that chases the player on a NavMesh, stops within range, then attacks in timed rounds.
 * Each round damages the player and throws a clone of hand's first child as a physics projectile.
 * deductHp flashes the skin red through changeTex. At zero hp it stops all coroutines, plays the
 * death animations and lets the first child fall under physics before zniszcz is added. bow
 * chooses between the "bow"/"run" clips and playing "flying" on an otherwise frozen animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class jaskiniowiecPterodaktyl : MonoBehaviour {

    bool inTrigger;
    public Animator anim;

    NavMeshAgent nma;

    public SkinnedMeshRenderer smr;

    [HideInInspector]
    public bool attacking;

    int hp = 100;
    float rDist = 5f;
    public Transform hand;
    public bool bow;
    


    void Start() {
        if (GetComponent<NavMeshAgent>() != null) {

            nma = GetComponent<NavMeshAgent>();
        }
        if (!bow) {
            // Without bow, the animator stays frozen between attacks; attack sets its speed to 1
            // only while the "flying" clip plays.
            anim.speed = 0;
        }
        
        StartCoroutine("fly");
        StartCoroutine("attack");

    }

    IEnumerator fly() {
        Vector3 swingCenter = transform.position;
        while (inTrigger) {
            // The horizontal offset is cos(t/2)*20, a swing of ±20 units with a period of about
            // 12.6 s. Near each end (|cos| > 0.98), the first child turns to face the way back,
            // while y bobs by sin(10t)*2.
            if (Mathf.Cos(Time.timeSinceLevelLoad / 2f) > 0.98f) {
                transform.GetChild(0).eulerAngles = new Vector3(transform.GetChild(0).eulerAngles.x, 180, transform.GetChild(0).eulerAngles.z);
            }
            else if (Mathf.Cos(Time.timeSinceLevelLoad / 2f) < -0.98f) {
                transform.GetChild(0).eulerAngles = new Vector3(transform.GetChild(0).eulerAngles.x, 0, transform.GetChild(0).eulerAngles.z);
            }
            transform.position = swingCenter + new Vector3(Mathf.Cos(Time.timeSinceLevelLoad / 2f) * 20f, Mathf.Sin(Time.timeSinceLevelLoad * 10f) * 2f, 0);
            yield return null;
        }

    }

    public void deductHp(int amount) {
        // A dying enemy takes no more hits, so death runs once.
        if (hp <= 0) return;

        StartCoroutine("changeTex");

        // Example: hits of 40 from 100 leave 60, then 20, then -20, so death runs on the third
        // hit.
        hp -= amount;
          

        if (hp <= 0) {
            // Stopping everything halts the attack loop and any running flash before the death
            // setup.
            StopAllCoroutines();
            anim.Play("die");
            transform.GetChild(0).GetChild(0).GetComponent<Animator>().Play("die");
            transform.GetChild(0).gameObject.GetComponent<Rigidbody>().useGravity = true;
            transform.GetChild(0).gameObject.GetComponent<Rigidbody>().isKinematic = false;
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
            } while (nma.pathPending || nma.remainingDistance >= rDist);
            nma.SetDestination(transform.position);
            yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
            transform.LookAt(mainCharacterCtrl.getInstance.transform);
            if (bow) {
                anim.Play("bow",0,0);
            }
            else {

                anim.Play("flying", 0, 0);
                anim.speed = 1f;
            }
                
               
            // Integer Random.Range excludes the upper bound, so hpGracza receives -5, -4 or -3
            // each round.
            globalData.dane.hpGracza(Random.Range(-5, -2));
            GameObject projectile = Instantiate(hand.GetChild(0).gameObject, hand.position, Quaternion.identity);
            projectile.transform.LookAt(mainCharacterCtrl.getInstance.transform);
            projectile.AddComponent<Rigidbody>();
            projectile.GetComponent<Rigidbody>().AddForce(projectile.transform.forward * 100, ForceMode.Impulse);
            projectile.AddComponent<zniszcz>();
            projectile.GetComponent<zniszcz>().czasDoZniszczenia = 4f;
            yield return new WaitForSeconds(Random.Range(0f, 1f));

            if (!bow) {
                anim.speed = 0;
            }
            else {
                anim.Play("run",0,0);
            }
            // Each round ends by starting a fresh attack coroutine and leaving this one, so the
            // loop body never repeats within one run.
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
                // Green and blue rise by 2 per second from zero, so the red tint fades back to
                // white in about half a second before the shader is swapped back.
                smr.material.color = new Color(smr.material.color.r, Mathf.Clamp01(smr.material.color.g + Time.deltaTime * 2), Mathf.Clamp01(smr.material.color.b + Time.deltaTime * 2),1);
            }
            yield return null;
        }
        

        
    }
}

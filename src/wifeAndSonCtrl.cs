/*
 * Drives a family member's behaviour through coroutines that share one NavMeshAgent and Animator.
 * A goToPoint run picks a random activity, walks there, performs it and then starts the next run,
 * storing each run in goToPointCo so goSleep can stop it. goSleep later walks to the bed, parents
 * the character to it and regenerates hp until wakeUp, called from outside or when the sleep timer
 * ends, releases it. wakeUp then starts either goForFood, when the fireplace holds food, or a new
 * wander, plus the next sleep timer. The sleeping flag blocks new wander runs and the eating flag
 * delays sleep.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class wifeAndSonCtrl : MonoBehaviour
{

    private Animator anim;
    /// <summary>
    /// Its children serve as random walk targets.
    /// </summary>
    public Transform punktySpaceru;
    UnityEngine.AI.NavMeshAgent nma;
    public Image myHpImg;
    [HideInInspector]
    public bool atttentionStarted;
    /// <summary>
    /// While true, goSleep waits before taking the character to bed.
    /// </summary>
    bool eating;
    [HideInInspector]
    public int hp = 100;
    [HideInInspector]
    public bool sleeping;
    /// <summary>
    /// rightHand holds a carried bone or meat as its child; garden's children are planting slots,
    /// free when they have no child.
    /// </summary>
    public Transform myBed, rightHand, garden;
    public GameObject[] gardenObjects;
    public Transform bonesToPlay;
    public GameObject weapons;
    /// <summary>
    /// Where the son's bone lay before he picked it up, so it can be put back there.
    /// </summary>
    Vector3 lastPosOfBone;

    void Start()
    {
        // Both components must be fetched before the coroutines start, because StartCoroutine runs
        // goToPoint up to its first yield immediately and that code already uses nma.
        anim = GetComponent<Animator>();
        nma = GetComponent<UnityEngine.AI.NavMeshAgent>();
        goToPointCo = goToPoint();
        StartCoroutine(goToPointCo);
        // goSleep is started by name so that wakeUp can stop it by the same name.
        StartCoroutine("waitForFireplaceCtrl");
        StartCoroutine("goSleep");
    }

    IEnumerator waitForFireplaceCtrl()
    {
        // Polls once per frame until the fireplace singleton exists, then registers this character
        // in its family list exactly once.
        while (true)
        {
            if (fireplaceCtrl.getInstace != null)
            {
                fireplaceCtrl.getInstace.family.Add(this);
                break;
            }

            yield return null;
        }
    }


    public System.Collections.IEnumerator goToPointCo;
    IEnumerator goToPoint()
    {
        Transform freeSlot = null;
        nma.stoppingDistance = 0f;
        UnityEngine.AI.NavMeshPath nmp = new UnityEngine.AI.NavMeshPath();
        // Gives 0 to 3. For the son, 0 means the fireplace and 1 means the bones; for the wife, 0
        // means the garden; every other case is a random walk.
        int whatShouldMyWDo = Random.Range(0, 4);

        if (whatShouldMyWDo == 0 && transform.name.Contains("son"))
        {
            yield return new WaitUntil(() => fireplaceCtrl.getInstace != null);

            nma.CalculatePath(fireplaceCtrl.getInstace.transform.position, nmp);
        }
        else if (whatShouldMyWDo == 1 && transform.name.Contains("son"))
        {
            nma.CalculatePath(bonesToPlay.position, nmp);
        }
        else if (whatShouldMyWDo == 0 && transform.name.Contains("wife"))
        {
            // The loop keeps overwriting freeSlot, so the last empty slot wins: with slots 0 and 2
            // empty, slot 2 is used.
            for (int i = 0; i < garden.childCount; i++)
            {
                if (garden.GetChild(i).childCount == 0)
                {
                    freeSlot = garden.GetChild(i);
                }
            }
            if (freeSlot == null)
            {
                nma.CalculatePath(punktySpaceru.GetChild(Random.Range(0, punktySpaceru.childCount)).position, nmp);
                // Changing the choice to 1 makes the wife skip the garden branch after arriving,
                // so she only pauses 1 to 3 seconds.
                whatShouldMyWDo = 1;
            }
            else
            {
                nma.CalculatePath(freeSlot.position, nmp);
            }
        }
        else
        {
            nma.CalculatePath(punktySpaceru.GetChild(Random.Range(0, punktySpaceru.childCount)).position, nmp);
        }

        // The path is only handed to the agent once its status is complete.
        yield return new WaitUntil(() => nmp.status == UnityEngine.AI.NavMeshPathStatus.PathComplete);

        nma.SetPath(nmp);
        anim.SetBool("biegnie", true);



        // Arrival counts as within 5 units of the goal.
        yield return new WaitUntil(() => nma.remainingDistance <= 5);




        anim.SetBool("biegnie", false);
        // Assigning an empty path halts the agent where it stands.
        nma.SetPath(new UnityEngine.AI.NavMeshPath());

        #region sonfirePlace

        if (whatShouldMyWDo == 0 && transform.name.Contains("son"))
        {
            weapons.SetActive(false);
            anim.Play("fireplace");
            yield return new WaitForSeconds(Random.Range(10f, 20f));
            weapons.SetActive(true);
        }

        #endregion
        else if (whatShouldMyWDo == 1 && transform.name.Contains("son"))
        {
            weapons.SetActive(false);
            anim.Play("fun");
            Transform bone = bonesToPlay.GetChild(Random.Range(0, bonesToPlay.childCount));
            // Kinematic stops physics from moving the bone while it rides in the hand.
            bone.GetComponent<Rigidbody>().isKinematic = true;
            lastPosOfBone = bone.position;
            bone.SetParent(rightHand, false);

            bone.localPosition = Vector3.zero;
            yield return new WaitForSeconds(Random.Range(10f, 40f));
            anim.Play("idle");
            // Expects the bone to still be the hand's first child.
            Transform heldBone = rightHand.GetChild(0);
            heldBone.SetParent(bonesToPlay, false);
            heldBone.position = lastPosOfBone;
            heldBone.GetComponent<Rigidbody>().isKinematic = false;
            weapons.SetActive(true);
        }
        else if (whatShouldMyWDo == 0 && transform.name.Contains("wife"))
        {
            weapons.SetActive(false);
            transform.LookAt(freeSlot);
            anim.Play("garden");
            StartCoroutine("flowerGrow", freeSlot);
            yield return new WaitForSeconds(Random.Range(10f, 20f));
            weapons.SetActive(true);
        }
        else
            yield return new WaitForSeconds(Random.Range(1f, 3f));

        // Only a character that is awake starts the next run, and the new run is stored so that
        // goSleep stops the current one rather than a finished one.
        if (!sleeping)
        {
            anim.Play("idle");

            goToPointCo = goToPoint();
            StartCoroutine(goToPointCo);
        }

    }

    IEnumerator flowerGrow(Transform flowerGroup)
    {
        // The new object becomes the only child of the empty slot, which is why the growth loop
        // reads flowerGroup.GetChild(0).
        GameObject go = Instantiate(gardenObjects[Random.Range(0, gardenObjects.Length)], Vector3.zero, Quaternion.identity, flowerGroup);
        // Objects whose name contains this marker are placed 2.5 units up with their script and
        // first child's renderer disabled, and they do not grow.
        if (go.name.Contains("c_kamien_klocek"))
        {
            go.isStatic = false;
            go.GetComponent<przyblizSzescian>().enabled = false;
            go.transform.localPosition = Vector3.zero;
            go.transform.localPosition += Vector3.up * 2.5f;
            go.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = false;
            yield break;
        }
        else
        {
            go.transform.localPosition = Vector3.zero;
            go.transform.localPosition += Vector3.up * 1.25f;
        }
        // Every 20 seconds each child of the object grows by 0.1 on every axis until the first
        // child's x scale reaches 1, so a child starting near zero needs about ten steps, roughly
        // 200 seconds; only then is the collider enabled.
        while (flowerGroup.GetChild(0).GetChild(0).localScale.x < 1)
        {
            foreach (Transform t in flowerGroup.GetChild(0))
            {
                t.localScale += Vector3.one / 10;
            }
            yield return new WaitForSeconds(20);
        }
        go.GetComponent<BoxCollider>().enabled = true;

    }
    IEnumerator goForFood()
    {
        if (!sleeping)
        {

            if (rightHand.childCount > 0 && transform.name.Contains("son"))
            {
                Transform bone = rightHand.GetChild(0);
                bone.SetParent(bonesToPlay, false);
                bone.position = lastPosOfBone;
                bone.GetComponent<Rigidbody>().isKinematic = false;
            }
            // The fireplace may have stopped an activity that put the weapons away.
            weapons.SetActive(true);


            // Set before walking, so that a goSleep timer running out meanwhile waits for the meal
            // to finish.
            eating = true;
            // Matches the 5-unit arrival check below, so the agent stops where the wait ends.
            nma.stoppingDistance = 5f;
            UnityEngine.AI.NavMeshPath nmp = new UnityEngine.AI.NavMeshPath();
            nma.CalculatePath(fireplaceCtrl.getInstace.transform.position, nmp);

            yield return new WaitUntil(() => nmp.status == UnityEngine.AI.NavMeshPathStatus.PathComplete);

            nma.SetPath(nmp);
            anim.Play("biegnie");
            anim.SetBool("biegnie", true);



            yield return new WaitUntil(() => nma.remainingDistance <= 5);
            // Takes the last meat in the fireplace list; its Rigidbody and collider are removed so
            // it can ride in the hand without physics.
            GameObject go = fireplaceCtrl.getInstace.meats.FindLast(x => x == x);
            Destroy(go.GetComponent<Rigidbody>());
            Destroy(go.GetComponent<MeshCollider>());
            go.transform.SetParent(rightHand);
            go.transform.localPosition = new Vector3(0.81f, -0.54f, -0.15f);
            fireplaceCtrl.getInstace.meats.Remove(fireplaceCtrl.getInstace.meats.FindLast(x => x == x));
            anim.SetBool("biegnie", false);

            anim.Play("eating");
            yield return new WaitForSeconds(Random.Range(1f, 3f));
            GetComponent<AudioSource>().Play();
            // Eating consumes one food item, refills this character's food amount, and restores hp
            // to the full 100.
            fireplaceCtrl.getInstace.foodCount--;
            fireplaceCtrl.getInstace.refreshFoodInFirePlace();

            if (transform.name.Contains("wife"))
            {
                eatingAndDrinking.getInstance.foodAmountWife = 100;
            }
            else if (transform.name.Contains("son"))
            {
                eatingAndDrinking.getInstance.foodAmountSon = 100;
            }
            Destroy(go);
            hp = 100;
            myHpImg.transform.localScale = new Vector3((float)hp / 100, 1, 1);
            eating = false;


            if (!sleeping)
            {
                goToPointCo = goToPoint();
                StartCoroutine(goToPointCo);
            }
        }
    }
    IEnumerator goSleep()
    {
        // Sleep comes 60 to 180 seconds after Start or after the previous wake-up, and never
        // during a meal.
        yield return new WaitForSeconds(Random.Range(60f, 180f));
        yield return new WaitUntil(() => !eating);

        if (rightHand.childCount > 0 && transform.name.Contains("son"))
        {
            Transform bone = rightHand.GetChild(0);
            bone.SetParent(bonesToPlay, false);
            bone.position = lastPosOfBone;
            bone.GetComponent<Rigidbody>().isKinematic = false;
        }

        StopCoroutine(goToPointCo);
        // The stopped activity may have put the weapons away.
        weapons.SetActive(true);
        StopCoroutine(goToPoint());

        // Setting sleeping stops the wander loop from restarting and keeps regenerateHP going.
        sleeping = true;
        // Matches the 2-unit arrival check below.
        nma.stoppingDistance = 2f;
        UnityEngine.AI.NavMeshPath nmp = new UnityEngine.AI.NavMeshPath();
        nma.CalculatePath(myBed.position, nmp);

        yield return new WaitUntil(() => nmp.status == UnityEngine.AI.NavMeshPathStatus.PathComplete);

        nma.SetPath(nmp);
        anim.Play("biegnie");
        anim.SetBool("biegnie", true);

        yield return new WaitUntil(() => nma.remainingDistance <= 2);
        anim.SetBool("biegnie", false);

        // The agent is disabled so the transform can be parented to the bed and laid flat without
        // the agent moving it.
        nma.enabled = false;



        transform.SetParent(myBed, false);
        transform.localEulerAngles = new Vector3(-90, 180, 0);
        transform.localPosition = Vector3.up * 1.77f;

        StartCoroutine(regenerateHP());
        yield return new WaitForSeconds(Random.Range(180f, 300f));
        wakeUp();
    }

    public void wakeUp()
    {
        // Stops the pending sleep timer, including the one that is calling this method, before a
        // fresh timer starts at the end.
        StopCoroutine("goSleep");
        transform.SetParent(null);

        transform.eulerAngles = Vector3.zero;
        nma.enabled = true;
        // Clearing sleeping ends the regenerateHP loop at its next check.
        sleeping = false;

        if (fireplaceCtrl.getInstace.foodCount >= 1)
            StartCoroutine("goForFood");
        else
        {
            goToPointCo = goToPoint();
            StartCoroutine(goToPointCo);
        }
        StartCoroutine("goSleep");
    }

    public void myHp()
    {

        if (!atttentionStarted)
        {
            mainCharacterCtrl.getInstance.info.text = "宝宝正在被攻击！";
            StartCoroutine("attention");
        }
        anim.Play("hitten");
        // Each hit removes one point within 0 to 100, and the bar's x scale follows as hp/100, so
        // 37 hp gives 0.37.
        hp = Mathf.Clamp(hp - 1, 0, 100);
        myHpImg.transform.localScale = new Vector3((float)hp / 100, 1, 1);
        // Once hp is 0 it stays 0 while hits continue, so each further hit passes the negated
        // hpWartosc to hpGracza again.
        if (hp <= 0)
        {
            globalData.dane.hpGracza(-globalData.dane.hpWartosc);
        }
    }


    IEnumerator regenerateHP()
    {
        // Adds one point at once and then one every 5 seconds while asleep, so a 180 to 300 second
        // sleep restores roughly 36 to 60 points.
        while (sleeping)
        {
            hp = Mathf.Clamp(hp + 1, 0, 100);
            myHpImg.transform.localScale = new Vector3((float)hp / 100, 1, 1);
            yield return new WaitForSeconds(5);
        }
    }

    IEnumerator attention()
    {
        atttentionStarted = true;
        // The warning image is the second child of the hp bar's parent; only its alpha changes.
        Image warningImg = myHpImg.transform.parent.GetChild(1).GetComponent<Image>();
        float angle = 0f;
        while (true)
        {
            // angle grows by 5 degrees each frame, so the sine stays at or above 0 for 37 frames
            // before going negative at 185; the alpha fades from 0 up to 1 and back to 0, then the
            // warning clears.
            if (Mathf.Sin(angle * Mathf.Deg2Rad) < 0)
            {
                mainCharacterCtrl.getInstance.info.text = string.Empty;
                atttentionStarted = false;
                break;
            }
            else
            {
                angle += 5;
                warningImg.color = new Color(warningImg.color.r, warningImg.color.g, warningImg.color.b, Mathf.Sin(angle * Mathf.Deg2Rad));
                yield return null;
            }
        }


    }
}

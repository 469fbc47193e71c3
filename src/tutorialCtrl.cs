/*
 * Runs a one-time tutorial on a UI overlay object. Each step instantiates a prompt prefab from
 * Resources under this transform, and progressUpdated picks the next step by finding the first
 * false entry in progressData and running the matching case. The cases remove the previous prompt,
 * move shared UI panels between this overlay and the game UI, toggle player movement and camera
 * control, and sometimes wait on PlayerPrefs counters before marking their own flag and restarting
 * progressUpdated. The stage coroutines fade this object's Image to nearly opaque, teleport the
 * player, fade back and show the next prompt. theEnd stores the tutorial as finished and loads
 * scene 1, after which Start destroys the object on every later load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class tutorialCtrl : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Start when the tutorial runs, giving other code access to this instance; a
    /// run that destroys itself leaves it untouched.
    /// </summary>
    public static tutorialCtrl getInstance;
    public Transform strzelanieUI, tabelaInwentarza, wholeTable, club, downTable;
    int addedPlanks = 0;
    /// <summary>
    /// Hidden in Start so the regular enemies stay out of the way during the tutorial.
    /// </summary>
    public GameObject enemies;
    /// <summary>
    /// The tutorial enemy, created by stage23 with its AI switched off; case 23 reads it, so
    /// stage23 must have finished before that step runs.
    /// </summary>
    GameObject enemy;
    public Transform food;
    /// <summary>
    /// Step completion flags: progressUpdated runs the case for the lowest index still false, so
    /// setting flag i to true and restarting progressUpdated moves on to step i+1. The switch has
    /// cases up to 28, so the serialized length of this array limits which steps can be reached.
    /// </summary>
    public bool[] progressData = new bool[10];

    void Start()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so the tutorial runs when the flag has
        // never been saved.
        if (PlayerPrefs.GetInt("tutorial") == 0)
        {
            getInstance = this;

            enemies.SetActive(false);

            Instantiate(Resources.Load<GameObject>("Tutorial Data/1.Joystick&TouchPad"), transform);
            // Switches off the player's _rBody component until step 4 turns it back on.
            mainCharacterCtrl.getInstance._rBody.enabled = false;
        }
        else
        {
            // The tutorial was already completed, so this overlay and its prompts are removed.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Advances the tutorial by one step. Example: with flags 0 to 3 true and 4 false, the scan
    /// stops at i = 4, reparents strzelanieUI and re-enables _rBody, then the break after the
    /// switch ends the coroutine.
    /// </summary>
    IEnumerator progressUpdated()
    {
        for (int i = 0; i < progressData.Length; i++)
        {
            if (progressData[i] == false)
            {
                switch (i)
                {
                    // While flag 0 is still false nothing happens; the break after the switch
                    // still ends the scan.
                    case 0:
                        break;

                    #region finish 1
                    case 1:
                        transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
                        break;
                    #endregion
                    #region finish 2
                    case 2:
                        // Destroy is deferred to the end of the frame, so the old prompt is still
                        // counted as a child while the new prefab is appended after it.
                        Destroy(transform.GetChild(0).gameObject);
                        Instantiate(Resources.Load<GameObject>("Tutorial Data/2.buttons"), transform);
                        break;
                    #endregion
                    #region finish 3
                    case 3:
                        Destroy(transform.GetChild(0).gameObject);
                        // Started by name, like the other stage coroutines, so it runs on its own
                        // and this scan ends at once.
                        StartCoroutine("bgFading");
                        break;
                    #endregion
                    #region finish 4
                    case 4:
                        strzelanieUI.SetParent(transform);
                        mainCharacterCtrl.getInstance._rBody.enabled = true;
                        break;
                    #endregion
                    #region finish 5
                    case 5:
                        Destroy(transform.GetChild(0).gameObject);
                        strzelanieUI.SetParent(mainCharacterCtrl.getInstance.UIGry.transform);
                        // Restores strzelanieUI to sibling slot 8 of UIGry, which fixes its draw
                        // order among the game UI elements.
                        strzelanieUI.SetSiblingIndex(8);
                        // The shooting UI is back in place for two seconds before the next prompt
                        // appears.
                        yield return new WaitForSeconds(2);

                        Instantiate(Resources.Load<GameObject>("Tutorial Data/4.cutFaster"), transform);
                        break;
                    #endregion
                    #region finish 6
                    case 6:
                        Destroy(transform.GetChild(0).gameObject);
                        Instantiate(Resources.Load<GameObject>("Tutorial Data/5.CollectAllWoodPlanks"), transform);
                        yield return new WaitForEndOfFrame();
                        break;
                    #endregion
                    #region finish 7
                    case 7:
                        Destroy(transform.GetChild(0).gameObject);
                        transform.GetComponent<UnityEngine.UI.Image>().enabled = false;
                        // Waits until at least five items are counted under this key, then marks
                        // this step done itself and restarts the scan; this instance ends once the
                        // switch breaks.
                        yield return new WaitUntil(() => PlayerPrefs.GetInt("item_deska_klocek_count") >= 5);
                        progressData[7] = true;
                        StartCoroutine("progressUpdated");
                        break;
                    #endregion
                    #region finish 8
                    case 8:
                        // Guarded because there may be no prompt left to remove when this step is
                        // reached.
                        if (transform.childCount > 0)
                        {
                            Destroy(transform.GetChild(0).gameObject);
                        }
                        transform.GetComponent<UnityEngine.UI.Image>().enabled = true;
                        // The inventory button stays non-interactive while stage7 fades, moves the
                        // player and parents it under the overlay.
                        tabelaInwentarza.GetComponent<Button>().interactable = false;
                        StartCoroutine("stage7");
                        break;
                    #endregion
                    #region finish 9
                    case 9:
                        if (transform.childCount > 0)
                        {
                            Destroy(transform.GetChild(0).gameObject);
                        }
                        tabelaInwentarza.SetParent(mainCharacterCtrl.getInstance.UIGry.transform);
                        wholeTable.SetParent(transform);
                        downTable.SetParent(transform);
                        Instantiate(Resources.Load<GameObject>("Tutorial Data/8.DragDropWoodPlanks"), transform);
                        // After the frame ends, the destroyed prompt is gone. If the only children
                        // are the two tables and the new prompt, index 2 is the prompt.
                        yield return new WaitForEndOfFrame();
                        // Moving it first makes it the child that the next step's
                        // Destroy(GetChild(0)) removes, and it draws beneath the tables.
                        transform.GetChild(2).SetAsFirstSibling();
                        break;
                    #endregion
                    #region finish 10
                    case 10:
                        Destroy(transform.GetChild(0).gameObject);
                        wholeTable.SetParent(mainCharacterCtrl.getInstance.UIGry.transform);
                        downTable.SetParent(mainCharacterCtrl.getInstance.UIGry.transform);
                        tabelaInwentarza.SetParent(transform);
                        Instantiate(Resources.Load<GameObject>("Tutorial Data/9.CloseTable"), transform);
                        yield return new WaitForEndOfFrame();
                        // Child 0 is tabelaInwentarza at this point, so moving it last leaves the
                        // new prompt at index 0 and draws the inventory button on top.
                        transform.GetChild(0).SetAsLastSibling();
                        break;
                    #endregion
                    #region finish 11
                    case 11:
                        Destroy(transform.GetChild(0).gameObject);
                        Instantiate(Resources.Load<GameObject>("Tutorial Data/10.SelectWoodPlanks"), transform);
                        yield return new WaitForEndOfFrame();
                        downTable.SetParent(transform);
                        break;
                    #endregion
                    #region finish 12
                    case 12:
                        Destroy(transform.GetChild(0).gameObject);
                        downTable.SetParent(mainCharacterCtrl.getInstance.UIGry.transform);
                        // The orbit script is disabled on the next line so it does not rotate the
                        // camera away from the fireplace.
                        Camera.main.transform.LookAt(fireplaceCtrl.getInstace.transform);
                        Camera.main.GetComponent<MouseOrbitImproved>().enabled = false;
                        Instantiate(Resources.Load<GameObject>("Tutorial Data/11.AddPlanksToFirePlace"), transform);
                        break;
                    #endregion
                    #region finish 13
                    case 13:
                        Destroy(transform.GetChild(0).gameObject);
                        // If the plank count key exists, the fireplace prompt is shown again; only
                        // when the key is absent does stage13 move the player on to the seeds
                        // step.
                        if (PlayerPrefs.HasKey("item_deska_klocek_count"))
                        {
                            Instantiate(Resources.Load<GameObject>("Tutorial Data/11.AddPlanksToFirePlace"), transform);
                            yield return new WaitForEndOfFrame();
                        }
                        else
                        {
                            StartCoroutine("stage13");
                        }

                        break;
                    #endregion
                    #region finish 14
                    case 14:
                        Destroy(transform.GetChild(0).gameObject);
                        Instantiate(Resources.Load<GameObject>("Tutorial Data/14.Plants"), transform);
                        yield return new WaitForEndOfFrame();
                        break;
                    #endregion
                    #region finish 15
                    case 15:
                        Destroy(transform.GetChild(0).gameObject);
                        Instantiate(Resources.Load<GameObject>("Tutorial Data/15.Fruits"), transform);
                        yield return new WaitForEndOfFrame();
                        break;
                    #endregion
                    #region finish 16
                    case 16:
                        Destroy(transform.GetChild(0).gameObject);
                        StartCoroutine("stage16");
                        break;
                    #endregion
                    #region finish 17
                    case 17:
                        Destroy(transform.GetChild(0).gameObject);
                        mainCharacterCtrl.getInstance._rBody.enabled = true;
                        // Same pattern as step 7: wait for at least seven counted items, mark flag
                        // 17 and rescan.
                        yield return new WaitUntil(() => PlayerPrefs.GetInt("item_kamien_klocek_count") >= 7);
                        progressData[17] = true;
                        StartCoroutine("progressUpdated");
                        break;
                    #endregion
                    #region finish 18
                    case 18:
                        Camera.main.GetComponent<MouseOrbitImproved>().enabled = false;
                        // Resets the player's rotation and freezes the orbit camera so the
                        // crafting prompt is seen from a known view.
                        mainCharacterCtrl.getInstance.transform.rotation = Quaternion.identity;
                        Instantiate(Resources.Load<GameObject>("Tutorial Data/17.Crafting"), transform);
                        yield return new WaitForEndOfFrame();
                        break;
                    #endregion
                    #region finish 19
                    case 19:
                        Destroy(transform.GetChild(0).gameObject);
                        // Toggles the inventory table through its own component; step 20 and step
                        // 21 toggle it again.
                        tabelaInwentarza.GetComponent<wlaczLubWylaczTabeleBroni>().wlaczLubWylaczInwnetarz();
                        wholeTable.SetParent(transform);
                        Instantiate(Resources.Load<GameObject>("Tutorial Data/18.Club"), transform);
                        yield return new WaitForEndOfFrame();
                        break;
                    #endregion
                    #region finish 20
                    case 20:
                        // The key is used as a sign that the club has been crafted. If it is
                        // missing, flag 19 is cleared, the inventory is toggled back and the scan
                        // reruns step 19.
                        if (!PlayerPrefs.HasKey("1,1,1,1,1_count"))
                        {
                            progressData[19] = false;
                            // Moves the second child to the front, so that the rerun of step 19,
                            // which destroys child 0, removes that child.
                            transform.GetChild(1).SetAsFirstSibling();
                            tabelaInwentarza.GetComponent<wlaczLubWylaczTabeleBroni>().wlaczLubWylaczInwnetarz();
                            StartCoroutine("progressUpdated");
                        }
                        else
                        {
                            Destroy(transform.GetChild(1).gameObject);
                            downTable.SetParent(transform);
                            Instantiate(Resources.Load<GameObject>("Tutorial Data/19.SelectClub"), transform);
                        }
                        break;
                    #endregion
                    #region finish 21
                    case 21:
                        // Polls the slot grid under downTable until one slot holds a second child
                        // named "1,1,1,1,1". The inner loop finishes its pass after a match,
                        // yielding a frame per slot, before the while condition is checked again.
                        Transform refTable = downTable.GetChild(0).GetChild(0);
                        bool found = false;
                        while (!found)
                        {
                            for (int j = 0; j < refTable.childCount; j++)
                            {
                                if (refTable.GetChild(j).GetChild(0).childCount > 1)
                                {
                                    if (refTable.GetChild(j).GetChild(0).GetChild(1).name == "1,1,1,1,1")
                                    {
                                        found = true;
                                    }
                                    yield return null;
                                }
                                yield return null;
                            }
                            yield return null;
                        }
                        // DestroyImmediate removes the child at once, so later code in this frame
                        // sees the updated child list.
                        DestroyImmediate(transform.GetChild(2).gameObject);
                        tabelaInwentarza.GetComponent<wlaczLubWylaczTabeleBroni>().wlaczLubWylaczInwnetarz();
                        wholeTable.SetParent(mainCharacterCtrl.getInstance.UIGry.transform);
                        Instantiate(Resources.Load<GameObject>("Tutorial Data/20.SelectClubTable"), transform);
                        break;
                    #endregion
                    #region finish 22
                    case 22:
                        // The overlay Image is hidden before stage23 runs its fade.
                        transform.GetComponent<UnityEngine.UI.Image>().enabled = false;
                        DestroyImmediate(transform.GetChild(1).gameObject);
                        downTable.SetParent(mainCharacterCtrl.getInstance.UIGry.transform);
                        StartCoroutine("stage23");
                        break;
                    #endregion
                    #region finish 23
                    case 23:
                        DestroyImmediate(transform.GetChild(0).gameObject);
                        // Wakes the enemy spawned by stage23 and waits until its hp drops strictly
                        // below zero before showing the egg prompt.
                        enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
                        enemy.GetComponent<enemyCtrlSingle>().enabled = true;
                        enemyCtrlSingle ec = enemy.GetComponent<enemyCtrlSingle>();
                        yield return new WaitUntil(() => ec.hp < 0);
                        Instantiate(Resources.Load<GameObject>("Tutorial Data/24.CollectEggs"), transform);
                        break;
                    #endregion
                    #region finish 24
                    case 24:
                        DestroyImmediate(transform.GetChild(0).gameObject);
                        Instantiate(Resources.Load<GameObject>("Tutorial Data/25.CollectMeat"), transform);
                        mainCharacterCtrl.getInstance._rBody.enabled = true;
                        // Waits until at least one food item is recorded, removes the prompt and
                        // ends the tutorial through theEnd.
                        yield return new WaitUntil(() => PlayerPrefs.GetInt("foodCount") >= 1);
                        DestroyImmediate(transform.GetChild(0).gameObject);
                        StartCoroutine(theEnd());
                        break;
                    #endregion
                    #region finish 25
                    case 25:
                        DestroyImmediate(transform.GetChild(0).gameObject);
                        // Both the food button and the nested button inside it are made
                        // non-interactive while the drop prompt is shown.
                        food.GetComponent<UnityEngine.UI.Button>().interactable = false;
                        food.GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable = false;
                        Instantiate(Resources.Load<GameObject>("Tutorial Data/27.Drop"), transform);
                        break;
                    #endregion
                    #region finish 26
                    case 26:
                        // Returns the food panel to the game UI and hides its first child before
                        // the family prompt.
                        food.SetParent(mainCharacterCtrl.getInstance.UIGry.transform);
                        food.GetChild(0).gameObject.SetActive(false);
                        DestroyImmediate(transform.GetChild(0).gameObject);
                        Instantiate(Resources.Load<GameObject>("Tutorial Data/28.Family"), transform);
                        break;
                    #endregion
                    #region finish 27
                    case 27:
                        DestroyImmediate(transform.GetChild(0).gameObject);
                        Instantiate(Resources.Load<GameObject>("Tutorial Data/29.EndOfTutorial"), transform);
                        break;
                    #endregion
                    #region finishFinal
                    case 28:
                        StartCoroutine(theEnd());
                        break;
                    #endregion
                    // Reached only for indices without a case (above 28); it skips to the next
                    // flag instead of ending the scan.
                    default:
                        continue;
                }

                // Ends the for loop after the first false flag has been handled, so each call runs
                // at most one step.
                break;

            }
        }
    }

        /// <summary>
        /// Fades the overlay in, teleports the player and fades out. Lerp by 2 * deltaTime
        /// approaches 1 without reaching it, hence the 0.95 threshold. At 60 fps each frame closes
        /// about 3.3% of the gap, so rising from 0 takes about 88 frames (roughly 1.5 s). Fading to
        /// 0.2 at half that rate takes about 93 frames.
        /// </summary>
        IEnumerator bgFading()
    {
        // Unlike the stage coroutines, this fade starts from the Image's current alpha instead of
        // resetting it to 0.
        Image img = transform.GetComponent<UnityEngine.UI.Image>();
        while (img.color.a < 0.95)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.Lerp(img.color.a, 1, 2 * Time.deltaTime));
            yield return null;
        }
            // The player is moved while the screen is nearly opaque, which hides the jump.
            mainCharacterCtrl.getInstance.transform.position = new Vector3(11.1f, 2.25f, -544.5f);

        // The fade-out stops at 0.2, so a faint tint remains over the scene.
        while (img.color.a > 0.2f)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.Lerp(img.color.a, 0, Time.deltaTime));
            yield return null;
        }
        Instantiate(Resources.Load<GameObject>("Tutorial Data/3.tree"), transform);
    }
    /// <summary>
    /// Started by step 8. It repeats the fade pattern, moves and turns the player to a set pose and
    /// resets the camera's grandparent rotation.
    /// </summary>
    IEnumerator stage7()
    {
        Image img = transform.GetComponent<UnityEngine.UI.Image>();
        img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
        while(img.color.a < 0.95)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.Lerp(img.color.a, 1, 2 * Time.deltaTime));
            yield return null;
        }

        mainCharacterCtrl.getInstance.transform.position = new Vector3(18.6f, 2.25f, -551.4f);
        mainCharacterCtrl.getInstance.transform.eulerAngles = new Vector3(-5.12f, -13.26f, 0);

        Camera.main.transform.parent.parent.localRotation = Quaternion.identity;

        while (img.color.a > 0.2f)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.Lerp(img.color.a, 0, Time.deltaTime));
            yield return null;
        }

        Instantiate(Resources.Load<GameObject>("Tutorial Data/7.Bonfire"), transform);
        yield return new WaitForEndOfFrame();

        // Parented after the frame ends, so the inventory button comes after the bonfire prompt
        // under this overlay.
        tabelaInwentarza.SetParent(transform);
    }

    /// <summary>
    /// Started by step 13 when the plank count key is absent. It fades, resets the camera's local
    /// rotation, moves the player and shows the seeds prompt.
    /// </summary>
    IEnumerator stage13()
    {
        Image img = transform.GetComponent<UnityEngine.UI.Image>();
        img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
        while (img.color.a < 0.95)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.Lerp(img.color.a, 1, 2 * Time.deltaTime));
            yield return null;
        }

        Camera.main.transform.localRotation = Quaternion.identity;
        mainCharacterCtrl.getInstance.transform.position = new Vector3(-12.5f, 2.25f, -541.4f);

        while (img.color.a > 0.2f)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.Lerp(img.color.a, 0, Time.deltaTime));
            yield return null;
        }
        Instantiate(Resources.Load<GameObject>("Tutorial Data/13.Seeds"), transform);
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Started by step 16 for the stones section. After the fade it hides the overlay Image and
    /// gives movement back to the player.
    /// </summary>
    IEnumerator stage16()
    {
        Image img = transform.GetComponent<UnityEngine.UI.Image>();
        img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
        while (img.color.a < 0.95)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.Lerp(img.color.a, 1, 2 * Time.deltaTime));
            yield return null;
        }

        Camera.main.transform.localRotation = Quaternion.identity;
        mainCharacterCtrl.getInstance.transform.position = new Vector3(-60.2f, 2.25f, -468.1354f);

        while (img.color.a > 0.2f)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.Lerp(img.color.a, 0, Time.deltaTime));
            yield return null;
        }
        Instantiate(Resources.Load<GameObject>("Tutorial Data/16.Stones"), transform);
        yield return new WaitForEndOfFrame();
        transform.GetComponent<UnityEngine.UI.Image>().enabled = false;
        mainCharacterCtrl.getInstance._rBody.enabled = true;
    }

    /// <summary>
    /// Started by step 22. It moves the player, then spawns the tutorial enemy facing the player
    /// with its NavMeshAgent and enemyCtrlSingle disabled, so it stands still until step 23 enables
    /// them.
    /// </summary>
    IEnumerator stage23()
    {
        Image img = transform.GetComponent<UnityEngine.UI.Image>();
        img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
        while (img.color.a < 0.95)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.Lerp(img.color.a, 1, 2 * Time.deltaTime));
            yield return null;
        }

        Camera.main.transform.localRotation = Quaternion.identity;
        mainCharacterCtrl.getInstance.transform.position = new Vector3(81f, 2.25f, -576.5f);

        while (img.color.a > 0.2f)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.Lerp(img.color.a, 0, Time.deltaTime));
            yield return null;
        }

        enemy = Instantiate(Resources.Load<GameObject>("Tutorial Data/enemyTut"), new Vector3(78.9f, 0, -554.4418f), Quaternion.identity);
        enemy.transform.LookAt(mainCharacterCtrl.getInstance.transform);
        enemy.GetComponent<enemyCtrlSingle>().enabled = false;
        enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;

        Instantiate(Resources.Load<GameObject>("Tutorial Data/23.EggsAndDino"), transform);
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Fades, moves the player and turns off _rBody, then shows the drop-food prompt and parents
    /// the food panel under this overlay after the frame ends.
    /// </summary>
    IEnumerator stage25()
    {
        Image img = transform.GetComponent<UnityEngine.UI.Image>();
        img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
        while (img.color.a < 0.95)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.Lerp(img.color.a, 1, 2 * Time.deltaTime));
            yield return null;
        }

        Camera.main.transform.localRotation = Quaternion.identity;
        mainCharacterCtrl.getInstance.transform.position = new Vector3(15.7f, 2.25f, -553.55f);
        mainCharacterCtrl.getInstance._rBody.enabled = false;

        while (img.color.a > 0.2f)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.Lerp(img.color.a, 0, Time.deltaTime));
            yield return null;
        }

        Instantiate(Resources.Load<GameObject>("Tutorial Data/26.DropFood"), transform);
        yield return new WaitForEndOfFrame();
        food.SetParent(transform);
    }

    /// <summary>
    /// Fades the overlay to at least 0.95 alpha, then stores the completion flag.
    /// </summary>
    IEnumerator theEnd()
    {
        Image img = transform.GetComponent<UnityEngine.UI.Image>();
        img.color = new Color(img.color.r,
            img.color.g,
            img.color.b,
            0);
        while (img.color.a < 0.95)
        {
            img.color = new Color(img.color.r,
                img.color.g,
                img.color.b,
                Mathf.Lerp(img.color.a, 1, 2 * Time.deltaTime));
            yield return null;
        }

        // With the flag set to 1, Start destroys this object on every later load; scene build
        // index 1 is loaded next.
        PlayerPrefs.SetInt("tutorial", 1);
        SceneManager.LoadScene(1);
    }
}

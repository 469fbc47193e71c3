/*
 * When a Player-tagged collider enters this trigger, wakes the wifeAndSonCtrl on the first child,
 * if one exists.
 */
using UnityEngine;

public class wakeUpCtrl : MonoBehaviour
{

    private void OnTriggerEnter(Collider coll)
    {
        if (transform.childCount > 0 && coll.tag == "Player")
        {
            transform.GetChild(0).GetComponent<wifeAndSonCtrl>().wakeUp();
        }
    }
}

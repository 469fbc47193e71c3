/*
 * At start, reads the stored "lvlOfPlayer" value and unlocks the toggles on children 1 to 3 once
 * it reaches 2, 3 and 5, destroying the third child of each unlocked toggle; selectedP saves the
 * chosen index under "pokemon".
 */
using UnityEngine;
using UnityEngine.UI;

public class unlockAndSetCharacter : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        int lvlOfPlayer = PlayerPrefs.GetInt("lvlOfPlayer");
        // The checks add up, so a level of 5 unlocks all three, while a missing key reads as 0 and
        // unlocks none.
        if (lvlOfPlayer >= 2)
        {
            transform.GetChild(1).GetComponent<Toggle>().interactable = true;
            Destroy(transform.GetChild(1).GetChild(2).gameObject);
        }
        if (lvlOfPlayer >= 3)
        {
            transform.GetChild(2).GetComponent<Toggle>().interactable = true;
            Destroy(transform.GetChild(2).GetChild(2).gameObject);
        }
        if (lvlOfPlayer >= 5)
        {
            transform.GetChild(3).GetComponent<Toggle>().interactable = true;
            Destroy(transform.GetChild(3).GetChild(2).gameObject);
        }

    }
    public void selectedP(int i)
    {
        PlayerPrefs.SetInt("pokemon", i);
    }
}

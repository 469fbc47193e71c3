/*
 * Shows and spends the stored count of one inventory item. Start reads "<tag>_count", or
 * "<name>_count" when untagged. aktualnij lowers "<tag>_count" by one; at zero or below it deletes
 * that key and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class loadDataItemu : MonoBehaviour {
    public Text txt;
	// Use this for initialization
	void Start () {
        if(transform.tag != "Untagged")
        {
            txt.text = PlayerPrefs.GetInt(transform.tag + "_count").ToString();
        }else
        {
            txt.text = PlayerPrefs.GetInt(transform.name + "_count").ToString();
        }
	}

    public void aktualnij()
    {
        int ilosc = PlayerPrefs.GetInt(transform.tag + "_count");
        ilosc--;
        PlayerPrefs.SetInt(transform.tag + "_count", ilosc);
        txt.text = ilosc.ToString();
        if(ilosc <= 0)
        {
            if(PlayerPrefs.HasKey(transform.tag + "_count"))
            {
                PlayerPrefs.DeleteKey(transform.tag + "_count");
            }
            Destroy(gameObject);
        }
    }
}

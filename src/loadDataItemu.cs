using UnityEngine;
using UnityEngine.UI;

public class loadDataItemu : MonoBehaviour {
    public Text txt;
	// Use this for initialization
	void Start () {
        // Tagged items read their count under the tag and untagged ones under the object name; the
        // key is "<tag or name>_count".
        if(transform.tag != "Untagged")
        {
            int x = PlayerPrefs.GetInt(transform.tag + "_count");
            txt.text = x.ToString();
        }else
        {
            int x = PlayerPrefs.GetInt(transform.name + "_count");
            txt.text = x.ToString();
        }
	}

    public void aktualnij()
    {
        // Each use takes one from the count under the tag; at zero or less the key is deleted and
        // the item is removed, so HasKey in instalujDaneMulti leaves it out of the item table
        // later.
        int x = PlayerPrefs.GetInt(transform.tag + "_count");
        x--;
        PlayerPrefs.SetInt(transform.tag + "_count", x);
        txt.text = x.ToString();
        if(x <= 0)
        {
            if(PlayerPrefs.HasKey(transform.tag + "_count"))
            {
                PlayerPrefs.DeleteKey(transform.tag + "_count");
            }
            Destroy(gameObject);
        }
    }
}

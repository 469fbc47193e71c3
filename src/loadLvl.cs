/*
 * Loads the scene at build index 0 when load is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class loadLvl : MonoBehaviour {

	public void load() {
        SceneManager.LoadScene(0);
    }

}

/*
 * Lets the player pick a character by pressing on its model: a ray from the main camera that hits
 * a Player-tagged collider stores that object's name in PlayerPrefs under wyborPostaci, which
 * Start resets to 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class wyborPostaciMulti : MonoBehaviour, IPointerDownHandler
{
    public Transform wyborPostaci;
    Animator anim;
    public AudioSource aSource;

    void Start()
        {
        PlayerPrefs.SetString("wyborPostaci", "0");

        }

    public void OnPointerDown(PointerEventData eventData)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        Physics.Raycast(ray, out hit);
        if (hit.collider != null && hit.collider.tag=="Player")
        {
            PlayerPrefs.SetString("wyborPostaci", hit.collider.name);
            aSource.Play();
            // Cancels any pending podstawowaAnim so an earlier pick cannot cut this animation
            // short; idle resumes 0.467 s later.
            CancelInvoke();
            anim= hit.collider.GetComponent<Animator>();
            anim.Play("idle");
            anim.Play("dostal_anim");
            Invoke("podstawowaAnim", 0.467f);
            wyborPostaci.transform.position = new Vector3(hit.collider.transform.position.x, wyborPostaci.transform.position.y, wyborPostaci.transform.position.z);
        }
    }

    void podstawowaAnim() {
        anim.Play("idle");
    }
}

/*
 * Saves the children of this object into PlayerPrefs and rebuilds them when the scene starts.
 * zapiszDanePolozenie writes, for each child index i, its tag, world x, y and z and its y rotation
 * under keys ending in i, plus the child count in liczbaSzescianow. Start loads only when that
 * count exists, one second after start. zaladujDane clears the current children and re-creates
 * each saved entry whose tag is in its list, taken from Resources/szesciany. Then, 1.5 s later,
 * infoUpdate enables the Player's CharacterController and statically batches the children.
 */
using UnityEngine;

public class zapiszDane : MonoBehaviour {
    /// <summary>
    /// Scratch position values that zaladujDanySzescian overwrites for each entry; they keep only
    /// the last entry read.
    /// </summary>
    float x;
    float y;
    float z;
    /// <summary>
    /// Tag of the entry currently being loaded, overwritten on every pass of the load loop.
    /// </summary>
    string tagSzescianu;
    /// <summary>
    /// Children handed to StaticBatchingUtility.Combine in infoUpdate.
    /// </summary>
    GameObject[] gos;

    /// <summary>
    /// Without a saved count nothing is loaded, and whatever children the scene already has stay as
    /// they are.
    /// </summary>
    void Start () {
        if (PlayerPrefs.HasKey("liczbaSzescianow")) {
            Invoke("zaladujDane", 1f);
        }
    }

    /// <summary>
    /// Entry i is the i-th child in sibling order at save time. Keys from an earlier, larger save
    /// stay in PlayerPrefs but are never read, because loading stops at liczbaSzescianow: saving 3
    /// children after a save of 5 leaves entries 3 and 4 unused.
    /// </summary>
    public void zapiszDanePolozenie () {
        for (int i = 0; i < transform.childCount; i++) {
            Transform child = transform.GetChild(i);
            PlayerPrefs.SetString("szescianNr" + i, child.tag); //zapisywanie szescianu NUmer i
            PlayerPrefs.SetFloat("x_szescianNr" + i, child.transform.position.x); //zapisywanie xszescianu NUmer i
            PlayerPrefs.SetFloat("y_szescianNr" + i, child.transform.position.y); //zapisywanie yszescianu NUmer i
            // Only the y rotation is stored, so any tilt about x or z is lost on reload.
            PlayerPrefs.SetFloat("yObrot_szescianNr" + i, child.transform.eulerAngles.y); //zapisywanie yRo NUmer i
            PlayerPrefs.SetFloat("z_szescianNr" + i, child.transform.position.z); //zapisywanie zszescianu NUmer i
        }
        // Written also with no children, so an emptied world does not load older blocks again.
        PlayerPrefs.SetInt("liczbaSzescianow", transform.childCount);
        // Writes the preferences to disk now rather than when the application quits.
        PlayerPrefs.Save();
        
    }

    /// <summary>
    /// Runs 1.5 s after loading. It re-enables the CharacterController on the object tagged Player
    /// and combines the meshes of all current children under this object for static batching.
    /// </summary>
    void infoUpdate() {
        GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterController>().enabled = true;
        if (PlayerPrefs.HasKey("liczbaSzescianow"))
        {
            // Sized from the current children, which may differ from the saved count (skipped
            // tags, blocks placed during the load).
            gos = new GameObject[transform.childCount];
        }
        else {
            gos = new GameObject[transform.childCount];
        }
        // Every current child goes in, including any not created by the load.
        for (int i = 0; i < transform.childCount; i++)
        {
            gos[i] = transform.GetChild(i).gameObject;
        }
        StaticBatchingUtility.Combine(gos, this.gameObject);
    }

    
    /// <summary>
    /// Destroy is deferred to the end of the frame, so the old children still exist while the new
    /// ones are added. They are gone by the time infoUpdate runs.
    /// </summary>
    void zaladujDane() {
        foreach (Transform t in transform)
        {
            Destroy(t.gameObject);
        }
        // GetInt gives 0 for a missing key, which would make the loop empty; Start only schedules
        // this method when the key exists.
        int liczbaSzescianow = PlayerPrefs.GetInt("liczbaSzescianow");

        for (int i = 0; i<liczbaSzescianow; i++) {
            tagSzescianu = PlayerPrefs.GetString("szescianNr" + i);
            // Works as a list of accepted tags, since each case passes its own label on. A tag
            // that is not listed matches no case, and nothing is created for that index.
            switch (tagSzescianu)
            {//zaladowanie szescianu o id i
                case "c_trawa_klocek":
                    zaladujDanySzescian("c_trawa_klocek", i);
                    break;
                case "c_liscie_klocek":
                    zaladujDanySzescian("c_liscie_klocek", i);
                    break;
                case "c_lod_klocek":
                    zaladujDanySzescian("c_lod_klocek", i);
                    break;
                case "c_piasek_klocek":
                    zaladujDanySzescian("c_piasek_klocek", i);
                    break;
                case "c_kamien_klocek":
                    zaladujDanySzescian("c_kamien_klocek", i);
                    break;
                case "c_ziemia_klocek":
                    zaladujDanySzescian("c_ziemia_klocek", i);
                    break;
                case "c_podloga1":
                    zaladujDanySzescian("c_podloga1", i);
                    break;
                case "c_okno1_obrot":
                    zaladujDanySzescian("c_okno1_obrot", i);
                    break;
                case "c_drzwi1_obrot":
                    zaladujDanySzescian("c_drzwi1_obrot", i);
                    break;
                case "c_fotel_a_obrot":
                    zaladujDanySzescian("c_fotel_a_obrot", i);
                    break;
                case "c_fotel_b_obrot":
                    zaladujDanySzescian("c_fotel_b_obrot", i);
                    break;
                case "c_fotel_c_obrot":
                    zaladujDanySzescian("c_fotel_c_obrot", i);
                    break;
                case "c_fotel_d_obrot_x2":
                    zaladujDanySzescian("c_fotel_d_obrot_x2", i);
                    break;
                case "c_fotel_obrot":
                    zaladujDanySzescian("c_fotel_obrot", i);
                    break;
                case "c_kominek_obrot_x2":
                    zaladujDanySzescian("c_kominek_obrot_x2", i);
                    break;
                case "c_komputer_obrot":
                    zaladujDanySzescian("c_komputer_obrot", i);
                    break;
                case "c_krzeslo_obrot":
                    zaladujDanySzescian("c_krzeslo_obrot", i);
                    break;
                case "c_kuchnia_obrot":
                    zaladujDanySzescian("c_kuchnia_obrot", i);
                    break;
                case "c_lampa_obrot":
                    zaladujDanySzescian("c_lampa_obrot", i);
                    break;
                case "c_lodowka_obrot":
                    zaladujDanySzescian("c_lodowka_obrot", i);
                    break;
                case "c_lozko_b_obrot_x2":
                    zaladujDanySzescian("c_lozko_b_obrot_x2", i);
                    break;
                case "c_lozko_obrot_x2":
                    zaladujDanySzescian("c_lozko_obrot_x2", i);
                    break;
                case "c_ozdoba_obrot":
                    zaladujDanySzescian("c_ozdoba_obrot", i);
                    break;
                case "c_pralka_obrot":
                    zaladujDanySzescian("c_pralka_obrot", i);
                    break;
                case "c_radio_obrot":
                    zaladujDanySzescian("c_radio_obrot", i);
                    break;
                case "c_regal_obrot_x2":
                    zaladujDanySzescian("c_regal_obrot_x2", i);
                    break;
                case "c_sofa_b_obrot_x2":
                    zaladujDanySzescian("c_sofa_b_obrot_x2", i);
                    break;
                case "c_sofa_c_obrot_x2":
                    zaladujDanySzescian("c_sofa_c_obrot_x2", i);
                    break;
                case "c_sofa_obrot_x2":
                    zaladujDanySzescian("c_sofa_obrot_x2", i);
                    break;
                case "c_stolik_a_obrot_x2":
                    zaladujDanySzescian("c_stolik_a_obrot_x2", i);
                    break;
                case "c_stolik_b_obrot_x2":
                    zaladujDanySzescian("c_stolik_b_obrot_x2", i);
                    break;
                case "c_stolik_obrot":
                    zaladujDanySzescian("c_stolik_obrot", i);
                    break;
                case "c_szafka_a_obrot":
                    zaladujDanySzescian("c_szafka_a_obrot", i);
                    break;
                case "c_szafka_b_obrot":
                    zaladujDanySzescian("c_szafka_b_obrot", i);
                    break;
                case "c_szafka_c_obrot":
                    zaladujDanySzescian("c_szafka_c_obrot", i);
                    break;
                case "c_szafka_d_obrot":
                    zaladujDanySzescian("c_szafka_d_obrot", i);
                    break;
                case "c_taboret_a_obrot":
                    zaladujDanySzescian("c_taboret_a_obrot", i);
                    break;
                case "c_taboret_b_obrot":
                    zaladujDanySzescian("c_taboret_b_obrot", i);
                    break;
                case "c_telewizor_obrot":
                    zaladujDanySzescian("c_telewizor_obrot", i);
                    break;
                case "c_biurko_obrot_x2":
                    zaladujDanySzescian("c_biurko_obrot_x2", i);
                    break;
                case "c_drzwi_duze_biale_obrot_x4":
                    zaladujDanySzescian("c_drzwi_duze_biale_obrot_x4", i);
                    break;
                case "c_drzwi_duze_bialo_brazowe_obrot_x3":
                    zaladujDanySzescian("c_drzwi_duze_bialo_brazowe_obrot_x3", i);
                    break;
                case "c_okno_wysokie_obrot":
                    zaladujDanySzescian("c_okno_wysokie_obrot", i);
                    break;
                case "c_cegla_klocek":
                    zaladujDanySzescian("c_cegla_klocek", i);
                    break;
                case "c_cegla_jasna_klocek":
                    zaladujDanySzescian("c_cegla_jasna_klocek", i);
                    break;
                case "c_drewno_klocek":
                    zaladujDanySzescian("c_drewno_klocek", i);
                    break;
                case "c_drewno_kolko_klocek":
                    zaladujDanySzescian("c_drewno_kolko_klocek", i);
                    break;
                case "c_drewno_pasek_klocek":
                    zaladujDanySzescian("c_drewno_pasek_klocek", i);
                    break;
                case "c_kolor_czarny_z_dodatkiem_klocek":
                    zaladujDanySzescian("c_kolor_czarny_z_dodatkiem_klocek", i);
                    break;
                case "c_kolor_czerwony_klocek":
                    zaladujDanySzescian("c_kolor_czerwony_klocek", i);
                    break;
                case "c_kolor_fioletowy_klocek":
                    zaladujDanySzescian("c_kolor_fioletowy_klocek", i);
                    break;
                case "c_kolor_niebieski_klocek":
                    zaladujDanySzescian("c_kolor_niebieski_klocek", i);
                    break;
                case "c_kolor_zolty_klocek":
                    zaladujDanySzescian("c_kolor_zolty_klocek", i);
                    break;
                case "c_komin_cegla_klocek":
                    zaladujDanySzescian("c_komin_cegla_klocek", i);
                    break;
                case "c_podloga_biala_klocek":
                    zaladujDanySzescian("c_podloga_biala_klocek", i);
                    break;
                case "c_podloga_kwadrat_klocek":
                    zaladujDanySzescian("c_podloga_kwadrat_klocek", i);
                    break;
                case "c_podloga_pasek_klocek":
                    zaladujDanySzescian("c_podloga_pasek_klocek", i);
                    break;
                case "c_podloga_szachownica_pasek_klocek":
                    zaladujDanySzescian("c_podloga_szachownica_pasek_klocek", i);
                    break;
                case "c_skrzynia_klocek":
                    zaladujDanySzescian("c_skrzynia_klocek", i);
                    break;
                case "c_ziemia_pokryta_sniegiem_klocek":
                    zaladujDanySzescian("c_ziemia_pokryta_sniegiem_klocek", i);
                    break;
            }
        }
        // Scheduled after the loop so that batching sees the new children once the destroyed ones
        // are gone.
        Invoke ("infoUpdate",1.5f);
    }

    /// <summary>
    /// Reads entry i's position and y rotation, then creates szesciany/nazwa from Resources there
    /// as a child of this object.
    /// </summary>
    void zaladujDanySzescian(string nazwa, int i) {
        x = PlayerPrefs.GetFloat("x_szescianNr" + i); //zaladowanie x szescianu o id i
        y = PlayerPrefs.GetFloat("y_szescianNr" + i); //zaladowanie y szescianu o id i
        z = PlayerPrefs.GetFloat("z_szescianNr" + i); //zaladowanie z szescianu o id i
        float yRo = PlayerPrefs.GetFloat("yObrot_szescianNr" + i); //zaladowanie y rotacji i

        // The prefab is created unrotated at the saved world position; the rotation is applied
        // after parenting.
        GameObject go = Instantiate(Resources.Load("szesciany/" + nazwa), new Vector3(x, y, z), Quaternion.identity) as GameObject;
        // SetParent keeps the world position by default, so the saved world coordinates still hold
        // under this object.
        go.transform.SetParent(transform);

        // Sets the world rotation with x and z at 0, so a saved 90 gives a quarter turn about the
        // vertical axis.
        go.transform.eulerAngles = new Vector3(0, yRo, 0);
    }
}

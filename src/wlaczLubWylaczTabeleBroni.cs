/*
 * Switches among four panels (tabela, tabelaSklepu, tabelaInwentarza, listaGraczy) so that opening
 * one closes the others. The first three methods close whichever of the other panels are active,
 * bringing chat and chatCd back, and only then flip their own panel. Opening a panel hides chat
 * and chatCd. Opening the inventory sets globalData.dane.moznaPrzeciagac to true and hides
 * touchPad, and every path that closes it reverses both. Opening the player list rebuilds its rows
 * from PhotonNetwork.playerList each time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class wlaczLubWylaczTabeleBroni : Photon.PunBehaviour {

    public GameObject tabela;
    public GameObject tabelaSklepu;
    public GameObject tabelaInwentarza;
    public GameObject touchPad;
    public GameObject chat;
    public GameObject chatCd;
    public GameObject listaGraczy;
    public Transform siatkaListyGraczy;
    public Transform lowerTable;

    /// <summary>
    /// Toggles tabela. The other panels are closed first because closing one can turn chat back on;
    /// if that happened after tabela opened, chat would show over it.
    /// </summary>
    public void wlaczLubWylacz () {

        // Closing the shop here also hides listaGraczy. chatCd comes back in either branch, but
        // chat only when chatCd sits at local x -90.
        if (tabelaSklepu.activeInHierarchy) {

            tabelaSklepu.SetActive(false);
            if (chat != null && chatCd.transform.localPosition.x == -90f)
            {
                chat.SetActive(true);
                chatCd.SetActive(true);
            }
            else {
                chatCd.SetActive(true);
            }
            listaGraczy.SetActive(false);

        }
        // Leaving the inventory undoes what opening it did: moznaPrzeciagac goes back to false and
        // touchPad is shown again.
        if (tabelaInwentarza.activeInHierarchy) {
            
            tabelaInwentarza.SetActive(false);
            globalData.dane.moznaPrzeciagac = false;
            touchPad.SetActive(true);
            if (chat != null && chatCd.transform.localPosition.x == -90f)
            {
                chat.SetActive(true);
                chatCd.SetActive(true);
            }
            else
            {
                chatCd.SetActive(true);
            }
        }
        if (tabela.activeInHierarchy) {

            tabela.SetActive(false);
            // When tabela itself closes, chat and chatCd come back only at local x -90; otherwise
            // both stay hidden, unlike the branches above, which show chatCd either way.
            if (chat != null)
            {
                if (chatCd.transform.localPosition.x == -90f)
                {
                    chat.SetActive(true);
                    chatCd.SetActive(true);
                }
            }
        }
        else
        {
            tabela.SetActive(true);
            if (chat != null)
            {
                chat.SetActive(false);
                chatCd.SetActive(false);
            }
        }

     // Each child of lowerTable is expected to carry a Toggle, and all of them are switched off
     // whether tabela was opened or closed.
     foreach(Transform t in lowerTable)
      {
        t.GetComponent<Toggle>().isOn = false;
        }
    }

    /// <summary>
    /// Follows the same pattern as wlaczLubWylacz, with the shop as the toggled panel; it leaves
    /// lowerTable's toggles alone.
    /// </summary>
    public void wlaczLubWylaczSklep()
    {

        if (tabela.activeInHierarchy)
        {

            tabela.SetActive(false);
            if (chat != null && chatCd.transform.localPosition.x == -90f)
            {
                chat.SetActive(true);
                chatCd.SetActive(true);
            }
            else
            {
                chatCd.SetActive(true);
            }
        }
        if (tabelaInwentarza.activeInHierarchy)
        {

            tabelaInwentarza.SetActive(false);
            globalData.dane.moznaPrzeciagac = false;
            touchPad.SetActive(true);
            if (chat != null && chatCd.transform.localPosition.x == -90f)
            {
                chat.SetActive(true);
                chatCd.SetActive(true);
            }
            else {
                chatCd.SetActive(true);
            }
        }
        if (tabelaSklepu.activeInHierarchy)
        {

            tabelaSklepu.SetActive(false);
            if (chat != null && chatCd.transform.localPosition.x == -90f)
            {
                chat.SetActive(true);
                chatCd.SetActive(true);
            }
            else {
                chatCd.SetActive(true);
            }
        }
        else
        {
            tabelaSklepu.SetActive(true);
            if (chat != null)
            {
                chat.SetActive(false);
                chatCd.SetActive(false);
            }
            // Opening the shop also hides the player list, which this method does not test first.
            listaGraczy.SetActive(false);
        }
    }
    /// <summary>
    /// Inventory toggle, following the same close-others-then-flip order as the two methods above.
    /// </summary>
    public void wlaczLubWylaczInwnetarz()
    {

        if (tabelaSklepu.activeInHierarchy)
        {

            tabelaSklepu.SetActive(false);
            if (chat != null && chatCd.transform.localPosition.x == -90f)
            {
                chat.SetActive(true);
                chatCd.SetActive(true);
            }
            else {
                chatCd.SetActive(true);
            }
        }
        if (tabela.activeInHierarchy)
        {

            tabela.SetActive(false);
            if (chat != null && chatCd.transform.localPosition.x == -90f)
            {
                chat.SetActive(true);
                chatCd.SetActive(true);
            }
            else {
                chatCd.SetActive(true);
            }
        }
        if (tabelaInwentarza.activeInHierarchy)
        {

            tabelaInwentarza.SetActive(false);
            globalData.dane.moznaPrzeciagac = false;
            touchPad.SetActive(true);
            if (chat != null)
            {
                if (chatCd.transform.localPosition.x == -90f)
                {
                    chat.SetActive(true);
                    chatCd.SetActive(true);
                }
            }
        }
        else
        {
            tabelaInwentarza.SetActive(true);
            globalData.dane.moznaPrzeciagac = true;
            touchPad.SetActive(false);
            if (chat != null)
            {
                chat.SetActive(false);
                chatCd.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Sets each panel's state directly instead of testing it. Closing the list shows chat and
    /// chatCd regardless of chatCd's position and leaves the shop as it is.
    /// </summary>
    public void wlaczLubWylaczListeGraczy()
    {

        if (listaGraczy.activeInHierarchy)
        {
            listaGraczy.SetActive(false);
            chat.SetActive(true);
            chatCd.SetActive(true);
            tabelaInwentarza.SetActive(false);
            globalData.dane.moznaPrzeciagac = false;
            touchPad.SetActive(true);
            tabela.SetActive(false);
        }
        else
        {
            listaGraczy.SetActive(true);
            chat.SetActive(false);
            chatCd.SetActive(false);
            tabelaInwentarza.SetActive(false);
            globalData.dane.moznaPrzeciagac = false;
            touchPad.SetActive(true);
            tabela.SetActive(false);
            tabelaSklepu.SetActive(false);

            // Destroy takes effect at the end of the frame, so until then the old rows sit beside
            // the new ones. For that reason the height below is taken from the player count, not
            // the child count.
            foreach (Transform t in siatkaListyGraczy)
            {
                Destroy(t.gameObject);
            }

            foreach (PhotonPlayer p in PhotonNetwork.playerList) {
                // Each row is the daneGracza prefab from Resources. Its child 0's child 0 holds
                // the name Text, and its child 1 holds the flag Image.
                GameObject go = Instantiate(Resources.Load("daneGracza"), Vector3.zero, Quaternion.identity) as GameObject;
                go.transform.SetParent(siatkaListyGraczy);
                go.transform.localScale = Vector3.one;
                go.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = p.name;
                Image flaga = go.transform.GetChild(1).GetComponent<Image>();
                // kolorFlagi is read from the player's custom properties as an int; 0 paints the
                // flag red, and any other value paints it blue.
                int kolorFlagi = (int)p.customProperties["kolorFlagi"];
                if (kolorFlagi == 0)
                {
                    flaga.color = Color.red;
                }
                else
                {
                    flaga.color = Color.blue;
                }
            }

            // Keeps the parent's width and sets its height to 70 per player, so 4 players give
            // 280.
            siatkaListyGraczy.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(siatkaListyGraczy.parent.GetComponent<RectTransform>().sizeDelta.x, 70f * PhotonNetwork.playerList.Length);
        }
    }
}

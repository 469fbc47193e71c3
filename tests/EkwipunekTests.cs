// J27-J32: pickup into the inventory, drag and drop, crafting, building, saving the world and the panels.
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class EkwipunekTests
{
    [Fact]
    public void J27_ZebranyItemTworzyIkoneAPotemZwiekszaStos()
    {
        Scena.Nowa();
        Ekw.Ikona("szescianyDoTabeli", "item_deska_klocek", "item_deska_klocek");
        GameObject znajdzka = Ekw.Znajdzka("item_deska_klocek");
        GameObject gracz = Scena.Obiekt("Player", null, "Player");
        gracz.AddComponent<CharacterController>();
        instalujDane d = Scena.Poziom();
        Host.Frames(3);

        // The pickup is spawned at the player's position. After 0.3 s the asserts expect the first
        // icon in slot 0 of page 2, a count of 1 stored under tag + "_count", and its count child
        // showing "1".
        GameObject a = Object.Instantiate(znajdzka, gracz.transform.position, Quaternion.identity);
        Host.RunFor(0.3f);
        // This is the same path as Ekw.Slot(d.tabelaItemow2, 0).GetChild(0): grid, cell 0, slot,
        // then the icon in it. The reference is kept so the second pickup is checked against the
        // same icon.
        Transform ikona = d.tabelaItemow2.GetChild(0).GetChild(0).GetChild(0);
        Assert.Equal("item_deska_klocek", ikona.name);
        Assert.Equal(1, PlayerPrefs.GetInt("item_deska_klocek_count"));
        Assert.Equal("1", ikona.GetChild(1).GetComponent<Text>().text);
        // Assert.False on a GameObject uses Unity's implicit bool, which is false once the object
        // is destroyed, so the pickup must have been consumed.
        Assert.False(a);

        // A second pickup of the same tag must stack onto the existing icon. The count goes 1 + 1
        // = 2, the same text child is updated, and the slot under cell 1 stays empty.
        Object.Instantiate(znajdzka, gracz.transform.position, Quaternion.identity);
        Host.RunFor(0.3f);
        Assert.Equal(2, PlayerPrefs.GetInt("item_deska_klocek_count"));
        Assert.Equal("2", ikona.GetChild(1).GetComponent<Text>().text);
        Assert.Equal(0, d.tabelaItemow2.GetChild(1).GetChild(0).childCount);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J27_PelnaTabelaNieZostawiaIkonyAniLicznika()
    {
        Scena.Nowa();
        Ekw.Ikona("szescianyDoTabeli", "item_deska_klocek", "item_deska_klocek");
        GameObject znajdzka = Ekw.Znajdzka("item_deska_klocek");
        Scena.Obiekt("Player", null, "Player").AddComponent<CharacterController>();
        instalujDane d = Scena.Poziom(null, 1);
        Host.Frames(3);
        // A plain object is put into slot 0 of page 2 after the level's three setup frames. The
        // asserts then expect no loadDataItemu anywhere, no count key written, and the pickup
        // still alive.
        Scena.Obiekt("zajety", Ekw.Slot(d.tabelaItemow2, 0));

        GameObject a = Object.Instantiate(znajdzka);
        Host.RunFor(0.3f);
        Assert.Null(Object.FindObjectOfType<loadDataItemu>());
        Assert.False(PlayerPrefs.HasKey("item_deska_klocek_count"));
        Assert.True(a);
    }

    [Fact]
    public void J27_KlocekDolaczaDoStosuNaDolnymPaskuInnyItemIdzieNaStrone1()
    {
        // Budowa leaves two c_drewno_klocek in bottom-bar slot 0 and page-2 slot 0 empty. The
        // player is moved to tu so both pickups spawn on it.
        Ekw.Budowa("c_drewno_klocek", 2, out instalujDane d);
        Ekw.Ikona("szescianyDoTabeli", "c_drzwi1_obrot", "c_drzwi1_obrot");
        GameObject drzwi = Ekw.Znajdzka("c_drzwi1_obrot");
        Vector3 tu = new Vector3(30f, 1f, 0);
        Scena.Obiekt("Player", null, "Player").AddComponent<CharacterController>().transform.position = tu;
        Host.Frames(1);

        // This loads the pickup prefab that Budowa registered at szescianyDoZebrania. It must join
        // the bottom-bar stack (2 + 1 = 3), read from that slot's second child. The door has no
        // stack and is expected in page-1 slot 0, while the empty page-2 slot stays empty.
        Object.Instantiate(Resources.Load("szescianyDoZebrania/c_drewno_klocek"), tu, Quaternion.identity);
        Object.Instantiate(drzwi, tu, Quaternion.identity);
        Host.RunFor(0.3f);
        Assert.Equal(3, PlayerPrefs.GetInt("c_drewno_klocek_count"));
        Assert.Equal("3", Ekw.Slot(d.tabelaItemowDolna, 0).GetChild(1).GetChild(1).GetComponent<Text>().text);
        Assert.Equal(0, Ekw.Slot(d.tabelaItemow2, 0).childCount);
        Assert.Equal("c_drzwi1_obrot", Ekw.Slot(d.tabelaItemow1, 0).GetChild(0).tag);
        Assert.Equal(1, PlayerPrefs.GetInt("c_drzwi1_obrot_count"));
        // No zbierzItem left in the scene means both pickups were consumed.
        Assert.Null(Object.FindObjectOfType<zbierzItem>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J28_PrzeciaganieTylkoPrzyOtwartymEkwipunku()
    {
        Scena.Nowa();
        Ekw.Ikona("szescianyDoTabeli", "c_kamien_klocek", "c_kamien_klocek");
        instalujDane d = Scena.Poziom();
        wlaczLubWylaczTabeleBroni p = Ekw.Panele(d);
        Host.Frames(3);
        Transform ikona = Ekw.Slot(d.tabelaItemow2, 0).GetChild(0);

        // Opening the inventory lets drags through. The icon moves to page-2 slot 2, emptying slot
        // 0, then to bottom slot 1, where the test expects it as the slot's second child.
        p.wlaczLubWylaczInwnetarz();
        Host.Frames(1);
        Ekw.Przeciagnij(ikona, Ekw.Slot(d.tabelaItemow2, 2));
        Assert.Same(Ekw.Slot(d.tabelaItemow2, 2), ikona.parent);
        Assert.Equal(0, Ekw.Slot(d.tabelaItemow2, 0).childCount);
        Ekw.Przeciagnij(ikona, Ekw.Slot(d.tabelaItemowDolna, 1));
        Assert.Same(ikona, Ekw.Slot(d.tabelaItemowDolna, 1).GetChild(1));
        // blocksRaycasts must be true again after the drop, or the pointer could no longer hit the
        // icon for a later drag.
        Assert.True(ikona.GetComponent<CanvasGroup>().blocksRaycasts);

        // With the inventory closed again, the drag must be ignored: the icon stays in bottom slot
        // 1, and the stored count stays 5 through every move.
        p.wlaczLubWylaczInwnetarz();
        Host.Frames(1);
        Ekw.Przeciagnij(ikona, Ekw.Slot(d.tabelaItemow2, 0));
        Assert.Same(Ekw.Slot(d.tabelaItemowDolna, 1), ikona.parent);
        Assert.Equal(5, PlayerPrefs.GetInt("c_kamien_klocek_count"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J28_SkladnikZCraftinguWracaDoStosuLubJakoNowaIkona()
    {
        Scena.Nowa();
        PlayerPrefs.SetInt("firstRun", 1);
        PlayerPrefs.SetInt("item_kamien_klocek_count", 2);
        Ekw.Ikona("szescianyDoTabeli", "item_kamien_klocek", "item_kamien_klocek", "1");
        instalujDane d = Scena.Poziom();
        wlaczLubWylaczTabeleBroni p = Ekw.Panele(d);
        Host.Frames(3);
        p.wlaczLubWylaczInwnetarz();
        Host.Frames(1);
        Transform siatka = craftingSystem.getInstance.transform.GetChild(0);
        // Slot 0 is read anew on each pass, so the first drag must leave the stack in place with
        // one fewer item. After two drags (2 - 2 = 0) the slot is empty.
        for (int i = 0; i < 2; i++) Ekw.Przeciagnij(Ekw.Slot(d.tabelaItemow2, 0).GetChild(0), Ekw.Slot(siatka, i));
        Host.Frames(1);
        Assert.Equal(0, Ekw.Slot(d.tabelaItemow2, 0).childCount);

        // Both grid pieces are dropped on page-2 slot 3. The asserts expect them merged back into
        // one icon in slot 0 showing "2", with both grid cells and slot 3 empty and the stored
        // count unchanged at 2.
        for (int i = 0; i < 2; i++) Ekw.Przeciagnij(Ekw.Slot(siatka, i).GetChild(0), Ekw.Slot(d.tabelaItemow2, 3));
        Host.Frames(1);
        Assert.Equal(0, Ekw.Slot(siatka, 0).childCount + Ekw.Slot(siatka, 1).childCount + Ekw.Slot(d.tabelaItemow2, 3).childCount);
        Assert.Equal(2, PlayerPrefs.GetInt("item_kamien_klocek_count"));
        Transform ikona = Ekw.Slot(d.tabelaItemow2, 0).GetChild(0);
        Assert.Equal("2", ikona.GetChild(1).GetComponent<Text>().text);
        // The rebuilt stack is put into bottom slot 0 and chosen from the bottom bar, and the test
        // expects the global weapon name to read "noz".
        Ekw.Przeciagnij(ikona, Ekw.Slot(d.tabelaItemowDolna, 0));
        d.ustawBronZDolnegoInterfejsu(Ekw.Slot(d.tabelaItemowDolna, 0));
        Assert.Equal("noz", globalData.dane.nazwaAktualnejBroni);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J29_SkladnikiWCraftinguDajaWynikKtoryTrafiaDoEkwipunku()
    {
        Scena.Nowa();
        PlayerPrefs.SetInt("firstRun", 1);
        PlayerPrefs.SetInt("item_deska_klocek_count", 1);
        PlayerPrefs.SetInt("item_kamien_klocek_count", 3);
        Ekw.Ikona("szescianyDoTabeli", "item_deska_klocek", "item_deska_klocek", "0");
        Ekw.Ikona("szescianyDoTabeli", "item_kamien_klocek", "item_kamien_klocek", "1");
        // Board and stone icons carry ids "0" and "1". The result prefab is registered under items
        // as those ids joined by a comma, which is the name wynik is checked against.
        Ekw.Ikona("items", "0,1");
        instalujDane d = Scena.Poziom();
        wlaczLubWylaczTabeleBroni p = Ekw.Panele(d);
        Host.Frames(3);
        p.wlaczLubWylaczInwnetarz();
        Host.Frames(1);
        Transform deska = Ekw.Slot(d.tabelaItemow2, 0).GetChild(0), kamien = Ekw.Slot(d.tabelaItemow2, 1).GetChild(0);
        craftingSystem cs = craftingSystem.getInstance;
        Transform siatka = cs.transform.GetChild(0);

        // A board (count 1) and a stone (count 3) go into grid cells 0 and 1. After 0.2 s the
        // board icon should be destroyed and its key deleted, the stone back in page-2 slot 1
        // showing 3 - 1 = 2, and a result in itemOutput.
        Ekw.Przeciagnij(deska, Ekw.Slot(siatka, 0));
        Ekw.Przeciagnij(kamien, Ekw.Slot(siatka, 1));
        Host.RunFor(0.2f);
        Assert.False(deska);
        Assert.False(PlayerPrefs.HasKey("item_deska_klocek_count"));
        Assert.Equal("2", kamien.GetChild(1).GetComponent<Text>().text);
        Assert.Same(Ekw.Slot(d.tabelaItemow2, 1), kamien.parent);
        Transform wynik = cs.itemOutput.GetChild(0);
        Assert.Equal("0,1", wynik.name);

        // Dropping the result on slot 4 should store 0,1_count = 1 and place the icon in slot 0,
        // which the board freed. Slots 4 and 5, both grid cells and the output should all be left
        // empty.
        Ekw.Przeciagnij(wynik, Ekw.Slot(d.tabelaItemow2, 4));
        Host.Frames(1);
        Assert.Equal(1, PlayerPrefs.GetInt("0,1_count"));
        Assert.Equal("0,1", Ekw.Slot(d.tabelaItemow2, 0).GetChild(0).name);
        Assert.Equal(0, Ekw.Slot(d.tabelaItemow2, 4).childCount + Ekw.Slot(d.tabelaItemow2, 5).childCount);
        Assert.Equal(0, Ekw.Slot(siatka, 0).childCount + Ekw.Slot(siatka, 1).childCount + cs.itemOutput.childCount);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J29_PrzyciskStworzWydajeDeskiIKamienie()
    {
        Scena.Nowa();
        PlayerPrefs.SetInt("firstRun", 1);
        PlayerPrefs.SetInt("item_deska_klocek_count", 2);
        PlayerPrefs.SetInt("item_kamien_klocek_count", 3);
        Scena.Poziom();
        GameObject okno = Scena.Obiekt("stworz");
        Transform miejsca = Scena.Obiekt("miejsca", okno.transform).transform;
        // Under miejsca there are three slot objects, each holding one child named "0", "1" or
        // "null".
        foreach (string n in new[] { "0", "1", "null" }) Scena.Obiekt(n, Scena.Obiekt("slot", miejsca).transform);
        Button b = Scena.Dodaj<Button>("przycisk", okno.transform);
        b.gameObject.AddComponent<createItemNow>();
        Host.Frames(2);

        // With 2 boards and 3 stones, three clicks (one frame each) are expected to give two
        // results (0,1_count = 2). The boards are used up with their key deleted and 3 - 2 = 1
        // stone remains, so the third click makes nothing.
        for (int i = 0; i < 3; i++) { b.onClick.Invoke(); Host.Frames(1); }
        Assert.False(PlayerPrefs.HasKey("item_deska_klocek_count"));
        Assert.Equal(1, PlayerPrefs.GetInt("item_kamien_klocek_count"));
        Assert.Equal(2, PlayerPrefs.GetInt("0,1_count"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J30_StuknieciePostawiaKlocekNaZiemiINaKlockuAPrzytrzymanieGoRozbija()
    {
        // Budowa leaves 2 blocks selected on the bottom bar and the camera 20 units up looking
        // straight down, so a tap at the screen centre aims along the vertical through the origin.
        tworzenieSwiata ts = Ekw.Budowa("c_drewno_klocek", 2, out instalujDane d);
        Transform ikona = Ekw.Slot(d.tabelaItemowDolna, 0).GetChild(1);

        // The first tap places a block centred 1.25 up, half of the 2.5-unit box that Klocek gives
        // it, and drops the count to 1. The second tap lands on that block's top at 1.25 + 2.5 =
        // 3.75, uses the last item, deletes the key and destroys the icon.
        Ekw.Stuknij(ts, 0.1f);
        Assert.True(new Vector3(0, 1.25f, 0) == ts.swiat.GetChild(0).position);
        Assert.Equal(1, PlayerPrefs.GetInt("c_drewno_klocek_count"));
        Assert.Equal("1", ikona.GetChild(1).GetComponent<Text>().text);
        Ekw.Stuknij(ts, 0.1f);
        Assert.True(new Vector3(0, 3.75f, 0) == ts.swiat.GetChild(1).position);
        Assert.False(PlayerPrefs.HasKey("c_drewno_klocek_count"));
        Assert.False(ikona);

        // A 0.6 s hold breaks the top block instead of placing one. One block remains, and a
        // pickup appears where the broken block stood, at (0, 3.75, 0).
        Ekw.Stuknij(ts, 0.6f);
        Assert.Equal(1, ts.swiat.childCount);
        zbierzItem z = Object.FindObjectOfType<zbierzItem>();
        Assert.True(new Vector3(0, 3.75f, 0) == z.transform.position);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J30_KamienNaGorzeDrewnianegoKlockaOdmowionyINicNieRozbija()
    {
        tworzenieSwiata ts = Ekw.Budowa("c_kamien_klocek", 5, out _);
        Ekw.Znajdzka("c_drewno_klocek");
        // The stack holds 5 stones. A wooden block is placed by hand at the first-tap height, and
        // the wood pickup prefab is registered too.
        GameObject drewno = Object.Instantiate(Ekw.Klocek("c_drewno_klocek"), new Vector3(0, 1.25f, 0), Quaternion.identity, ts.swiat);

        // A short tap followed by 1 s of frames must neither place the stone on the wood nor break
        // the wood. There is still one block, and the count is still 5.
        Ekw.Stuknij(ts, 0.1f);
        Host.RunFor(1f);
        Assert.True(drewno);
        Assert.Equal(1, ts.swiat.childCount);
        Assert.Equal(5, PlayerPrefs.GetInt("c_kamien_klocek_count"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J30_PuszczenieKonczyPrzytrzymanieAPoRozbiciuNicNieStawia()
    {
        tworzenieSwiata ts = Ekw.Budowa("c_drewno_klocek", 3, out _);
        // With 3 in the stack the first tap places one, leaving 2. That 2 is checked at the end,
        // so neither the ignored tap nor the break may change it.
        Ekw.Stuknij(ts, 0.1f);
        // Let go while dragging: nothing placed, and nothing broken afterwards.
        ts.isDragging = true;
        Ekw.Stuknij(ts, 0.1f);
        ts.isDragging = false;
        Host.RunFor(1f);
        Assert.Equal(1, ts.swiat.childCount);
        // Held past 1 s: the block breaks and the release places none.
        Ekw.Stuknij(ts, 1.3f);
        Assert.Equal(0, ts.swiat.childCount);
        Assert.Equal(2, PlayerPrefs.GetInt("c_drewno_klocek_count"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J30_ObrotowyItemCzekaNaPanelObrotu()
    {
        tworzenieSwiata ts = Ekw.Budowa("c_krzeslo_obrot", 2, out instalujDane d);
        GameObject panel = d.obrotItemu;
        // The item's rotation panel gets obrotItemuCtrl, with its obroc and zatwierdz methods
        // wired to two buttons.
        var obrot = panel.AddComponent<obrotItemuCtrl>();
        Button obroc = Scena.Dodaj<Button>("obroc", panel.transform), zatwierdz = Scena.Dodaj<Button>("ok", panel.transform);
        obroc.onClick.AddListener(obrot.obroc);
        zatwierdz.onClick.AddListener(obrot.zatwierdz);

        // A rotatable item is placed at once, but the panel opens and the count stays 2 until
        // confirmed. A second tap while the panel is open must add nothing.
        Ekw.Stuknij(ts, 0.1f);
        Transform krzeslo = ts.swiat.GetChild(0);
        Assert.True(panel.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("c_krzeslo_obrot_count"));
        Ekw.Stuknij(ts, 0.1f);
        Assert.Equal(1, ts.swiat.childCount);

        // One rotate then confirm gives a 90° turn about y, closes the panel and takes the item
        // from the stack (2 - 1 = 1). A later tap places again.
        obroc.onClick.Invoke();
        zatwierdz.onClick.Invoke();
        Assert.Equal(90f, krzeslo.eulerAngles.y, 3);
        Assert.False(panel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("c_krzeslo_obrot_count"));
        Ekw.Stuknij(ts, 0.1f);
        Assert.Equal(2, ts.swiat.childCount);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J30_OwocCzekaNaPanelJedzenia()
    {
        tworzenieSwiata ts = Ekw.Budowa("c_kolor_zolty_klocek", 1, out instalujDane d);
        // A fruit prefab is registered under owoce. The yellow block is expected to place it
        // instead, named with Instantiate's "(Clone)" suffix, and to use up the single item.
        Scena.Zasob("owoce", "6. sliwka_owoc");

        Ekw.Stuknij(ts, 0.1f);
        Assert.Equal("6. sliwka_owoc(Clone)", ts.swiat.GetChild(0).name);
        Assert.False(PlayerPrefs.HasKey("c_kolor_zolty_klocek_count"));
        // While the food panel is open the tap area's Image is off. changeInt(1) must close the
        // panel, turn the Image back on, switch bottom toggle 0 off and keep the fruit.
        Assert.True(ts.foodPanel.activeSelf);
        Assert.False(ts.GetComponent<Image>().enabled);

        ts.changeInt(1);
        Host.Frames(1);
        Assert.False(ts.foodPanel.activeSelf);
        Assert.True(ts.GetComponent<Image>().enabled);
        Assert.False(ts.toggles[0].isOn);
        Assert.Equal(1, ts.swiat.childCount);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J31_ZapisanySwiatWracaSekundePoNastepnymStarcie()
    {
        string dawny = Prefs.Path;
        // Prefs is pointed at a temporary file so the save survives Scena.Nowa and is read back by
        // Prefs.Reload. The finally block deletes the file and restores the old path even when an
        // assert fails.
        Prefs.Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "EkwipunekTests_prefs.txt");
        try
        {
            Scena.Nowa();
            Transform swiat = Ekw.Swiat(out _);
            Object.Instantiate(Ekw.Klocek("c_trawa_klocek"), new Vector3(0, 1.25f, 0), Quaternion.identity, swiat);
            // The world gets grass and a chair turned 90° about y, and two frames pass before the
            // save.
            Object.Instantiate(Ekw.Klocek("c_krzeslo_obrot"), new Vector3(2.5f, 1.25f, 5f), Quaternion.Euler(0, 90f, 0), swiat);
            Host.Frames(2);
            swiat.GetComponent<zapiszDane>().zapiszDanePolozenie();

            Scena.Nowa();
            Prefs.Reload();
            Ekw.Klocek("c_trawa_klocek");
            Ekw.Klocek("c_krzeslo_obrot");
            // The second scene has the same block prefabs and a world that already holds one
            // object of its own.
            swiat = Ekw.Swiat(out CharacterController cc);
            Scena.Obiekt("zeSceny", swiat);
            // At 0.9 s nothing is loaded yet. By 1.1 s the scene's own object should be gone and
            // the world should hold exactly the two saved blocks in their saved order, with the
            // chair's position and turn kept. The player's controller is still off at 1.1 s and on
            // by 2.6 s.
            Host.RunFor(0.9f);
            Assert.Equal("zeSceny", swiat.GetChild(0).name);
            Host.RunFor(0.2f);
            Assert.Equal(2, swiat.childCount);
            Transform krzeslo = swiat.GetChild(1);
            Assert.Equal("c_krzeslo_obrot", krzeslo.tag);
            Assert.True(new Vector3(2.5f, 1.25f, 5f) == krzeslo.position);
            Assert.Equal(90f, krzeslo.eulerAngles.y, 3);
            Assert.Equal("c_trawa_klocek", swiat.GetChild(0).tag);
            Assert.False(cc.enabled);
            Host.RunFor(1.5f);
            Assert.True(cc.enabled);
            Assert.Empty(Host.Errors);
            // A world emptied and saved loads no blocks.
            foreach (Transform t in swiat) Object.Destroy(t.gameObject);
            Host.Frame();
            swiat.GetComponent<zapiszDane>().zapiszDanePolozenie();
            Assert.Equal(0, PlayerPrefs.GetInt("liczbaSzescianow"));
        }
        finally
        {
            System.IO.File.Delete(Prefs.Path);
            Prefs.Path = dawny;
        }
    }

    [Fact]
    public void J32_OtwartyNajwyzejJedenPanelACzatWracaPoZamknieciu()
    {
        Scena.Nowa();
        instalujDane d = Scena.Poziom();
        wlaczLubWylaczTabeleBroni p = Ekw.Panele(d);
        Host.Frames(2);
        // The first bottom-bar toggle is switched on so the test can check that opening the weapon
        // table turns it off.
        Toggle dolny = d.tabelaItemowDolna.GetChild(0).GetComponent<Toggle>();
        dolny.isOn = true;

        p.wlaczLubWylaczInwnetarz();
        // Otwarte reports weapon table, shop and inventory in that order. Here only the inventory
        // is open, dragging is allowed, and the touch pad and both chat objects are hidden.
        Assert.Equal(new[] { false, false, true }, Ekw.Otwarte(p));
        Assert.True(globalData.dane.moznaPrzeciagac);
        Assert.False(p.touchPad.activeSelf || p.chat.activeSelf || p.chatCd.activeSelf);
        // Every toggle that closes the inventory gives back the touch pad and ends dragging.
        p.wlaczLubWylaczListeGraczy();
        Assert.True(p.touchPad.activeSelf && !globalData.dane.moznaPrzeciagac);
        p.wlaczLubWylaczInwnetarz();
        // Opening the shop right after the inventory closes the inventory, and chat and the player
        // list stay hidden.
        p.wlaczLubWylaczSklep();
        Assert.Equal(new[] { false, true, false }, Ekw.Otwarte(p));
        Assert.False(p.chat.activeSelf || p.listaGraczy.activeSelf);
        Assert.True(p.touchPad.activeSelf && !globalData.dane.moznaPrzeciagac);
        // The weapon table replaces the shop and switches the bottom toggle off. A second call
        // closes it, and both chat objects come back.
        p.wlaczLubWylacz();
        Assert.Equal(new[] { true, false, false }, Ekw.Otwarte(p));
        Assert.False(p.chat.activeSelf || dolny.isOn);
        p.wlaczLubWylacz();
        Assert.Equal(new[] { false, false, false }, Ekw.Otwarte(p));
        Assert.True(p.chat.activeSelf && p.chatCd.activeSelf);
        p.wlaczLubWylaczInwnetarz();
        p.wlaczLubWylacz();
        Assert.True(p.touchPad.activeSelf && !globalData.dane.moznaPrzeciagac);
        Assert.Empty(Host.Errors);
    }
}

/// <summary>
/// Builds the prefabs and inventory UI these tests need from plain objects, and replays drags and
/// taps by calling the handlers' own methods.
/// </summary>
static class Ekw
{
    /// <summary>An inventory icon prefab at folder/name: child 0 its picture, 1 its count, 2 its crafting id; it drags and shows its count.</summary>
    public static GameObject Ikona(string folder, string name, string tag = null, string id = "id")
    {
        GameObject p = Scena.Zasob(folder, name, tag);
        Scena.Obiekt("obraz", p.transform);
        Text licznik = Scena.Dodaj<Text>("licznik", p.transform);
        Scena.Obiekt(id, p.transform);
        p.AddComponent<CanvasGroup>();
        p.AddComponent<systemDragAndDrop>();
        p.AddComponent<loadDataItemu>().txt = licznik;
        return p;
    }

    /// <summary>A floating pickup prefab at szescianyDoZebrania/tag.</summary>
    public static GameObject Znajdzka(string tag)
    {
        GameObject p = Scena.Zasob("szescianyDoZebrania", tag, tag);
        p.AddComponent<SphereCollider>().isTrigger = true;
        p.AddComponent<AudioSource>();
        p.AddComponent<zbierzItem>();
        return p;
    }

    /// <summary>
    /// Each grid cell keeps its slot as child 0, so an icon in a slot is that slot's child.
    /// </summary>
    public static Transform Slot(Transform siatka, int i) { return siatka.GetChild(i).GetChild(0); }

    /// <summary>The inventory as the level's scene holds it: pages strona_1 and strona_2 and crafting (its grid,
    /// then output) in the inventory panel, the bottom bar "wszystkieItemy" of toggles; every slot takes drops.
    /// Gives the panel buttons, every panel closed.</summary>
    public static wlaczLubWylaczTabeleBroni Panele(instalujDane d)
    {
        GameObject ekw = Scena.Obiekt("tabelaInwentarza");
        Strona(d.tabelaItemow1, "strona_1", ekw.transform);
        Strona(d.tabelaItemow2, "strona_2", ekw.transform);
        Strona(d.tabelaItemowDolna, "wszystkieItemy", Scena.Obiekt("dolnyPasek").transform);
        // Each bottom-bar cell gets a Toggle. Budowa collects them with GetComponentsInChildren,
        // and J32 reads the first one through GetChild(0).
        foreach (Transform t in d.tabelaItemowDolna) t.gameObject.AddComponent<Toggle>();
        GameObject crafting = Scena.Obiekt("crafting", ekw.transform);
        Strona(Scena.Siatka("siatka", 3), "tabela_crafting", crafting.transform);
        crafting.AddComponent<craftingSystem>().itemOutput = Scena.Obiekt("wynik", Scena.Obiekt("output", crafting.transform).transform).transform;
        var p = Scena.Dodaj<wlaczLubWylaczTabeleBroni>("przyciski");
        p.tabela = d.tabelaWyboruBroni;
        p.tabelaSklepu = d.tabelaSklepu;
        p.tabelaInwentarza = ekw;
        p.touchPad = Scena.Obiekt("touchPad");
        p.chat = Scena.Obiekt("chat");
        p.chatCd = Scena.Obiekt("chatCd");
        p.chatCd.transform.localPosition = new Vector3(-90f, 0, 0);
        p.listaGraczy = Scena.Obiekt("listaGraczy");
        p.lowerTable = d.tabelaItemowDolna;
        // All three panels are closed only after their references are set, which J32's first
        // Otwarte check relies on.
        foreach (GameObject g in new[] { p.tabela, p.tabelaSklepu, ekw }) g.SetActive(false);
        return p;
    }

    public static bool[] Otwarte(wlaczLubWylaczTabeleBroni p)
    {
        return new[] { p.tabela.activeSelf, p.tabelaSklepu.activeSelf, p.tabelaInwentarza.activeSelf };
    }

    static void Strona(Transform siatka, string nazwa, Transform rodzic)
    {
        siatka.name = nazwa;
        siatka.SetParent(rodzic, false);
        // Only the slot under each cell gets systemDrop, so drops are aimed at slots, never at
        // cells.
        foreach (Transform slot in siatka) slot.GetChild(0).gameObject.AddComponent<systemDrop>();
    }

    /// <summary>What Unity's event system sends for a drag of the icon that ends over the slot.</summary>
    public static void Przeciagnij(Transform ikona, Transform cel)
    {
        // The pointer position is fixed. The handlers are called in the order Unity's input module
        // uses on release, with OnDrop on the target before OnEndDrag on the dragged icon.
        var e = new PointerEventData(EventSystem.current) { position = new Vector2(400f, 300f) };
        var dd = ikona.GetComponent<systemDragAndDrop>();
        dd.OnBeginDrag(e);
        dd.OnDrag(e);
        cel.GetComponent<systemDrop>().OnDrop(e);
        dd.OnEndDrag(e);
    }

    /// <summary>A level where the player has put count items "tag" from the inventory into the first slot of
    /// the bottom bar and switched it on, with the world tap area, the camera looking down on the ground,
    /// the item's block prefab and its pickup.</summary>
    public static tworzenieSwiata Budowa(string tag, int ile, out instalujDane d)
    {
        Scena.Nowa();
        PlayerPrefs.SetInt("firstRun", 1);
        // The stack size is stored before the level loads, so it is in place for the three frames
        // that set up the inventory.
        PlayerPrefs.SetInt(tag + "_count", ile);
        Ikona("szescianyDoTabeli", tag, tag);
        Klocek(tag);
        Znajdzka(tag);
        Scena.Podloga();
        GameObject kamera = Scena.Obiekt("kamera", null, "MainCamera");
        kamera.AddComponent<Camera>();
        kamera.transform.position = new Vector3(0, 20f, 0);
        // Euler(90, 0, 0) turns the camera's forward (0, 0, 1) into (0, -1, 0), straight down from
        // 20 units up.
        kamera.transform.rotation = Quaternion.Euler(90f, 0, 0);
        Scena.Dodaj<EventSystem>("EventSystem");
        d = Scena.Poziom();
        wlaczLubWylaczTabeleBroni p = Panele(d);
        GameObject obszar = Scena.Obiekt("tworzenieSzescianow");
        obszar.AddComponent<Image>();
        ((RectTransform)obszar.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        // The UI stub puts a RectTransform's world position in screen pixels. With the default 0.5
        // pivot, this screen-sized rect centred on the screen covers it edge to edge, so every
        // centre tap lands on the area.
        obszar.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f);
        var ts = obszar.AddComponent<tworzenieSwiata>();
        ts.toggles = d.tabelaItemowDolna.GetComponentsInChildren<Toggle>();
        ts.swiat = Scena.Obiekt("swiat").transform;
        ts.aSource = obszar.AddComponent<AudioSource>();
        ts.aClips = new[] { AudioClip.Create("postaw", 1, 1, 1, false), AudioClip.Create("rozbij", 1, 1, 1, false) };
        ts.foodPanel = Scena.Obiekt("foodPanel");
        Scena.Dodaj<Button>("jedz", ts.foodPanel.transform);
        Scena.Dodaj<Button>("zostaw", ts.foodPanel.transform);
        // The food panel starts hidden so J30 can see the fruit tap open it.
        ts.foodPanel.SetActive(false);
        Host.Frames(3);
        p.wlaczLubWylaczInwnetarz();
        Host.Frames(1);
        // Drags count only with the inventory open, so it is opened, the stack moved into bottom
        // slot 0, and the inventory closed again. Toggle 0 is then switched on to select that
        // stack.
        Przeciagnij(Slot(d.tabelaItemow2, 0).GetChild(0), Slot(d.tabelaItemowDolna, 0));
        p.wlaczLubWylaczInwnetarz();
        ts.toggles[0].isOn = true;
        Host.Frames(1);
        return ts;
    }

    /// <summary>The world that keeps the built blocks (zapiszDane) and the player, whose CharacterController
    /// the scene leaves off until the world is loaded.</summary>
    public static Transform Swiat(out CharacterController cc)
    {
        cc = Scena.Obiekt("Player", null, "Player").AddComponent<CharacterController>();
        // The controller is off from the start, and J31 expects it still off once the saved blocks
        // appear and on later.
        cc.enabled = false;
        GameObject swiat = Scena.Obiekt("swiat");
        swiat.AddComponent<zapiszDane>();
        return swiat.transform;
    }

    /// <summary>A block prefab at szesciany/tag.</summary>
    public static GameObject Klocek(string tag)
    {
        GameObject p = Scena.Zasob("szesciany", tag, tag);
        // The box is 2.5 units on a side, and the J30 heights 1.25 and 3.75 are one half and one
        // and a half of it.
        p.AddComponent<BoxCollider>().size = Vector3.one * 2.5f;
        return p;
    }

    /// <summary>A press on the world at the screen's centre, held for the given seconds.</summary>
    public static void Stuknij(tworzenieSwiata ts, float sekundy)
    {
        // The press is given both as HostInput button state and as the pointer event, at the
        // screen centre. It is held for sekundy of run time, then released, and two more frames
        // let the release's effects show before the asserts.
        HostInput.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f);
        HostInput.SetMouseButton(0, true);
        ts.OnPointerDown(new PointerEventData(EventSystem.current) { position = HostInput.mousePosition });
        Host.RunFor(sekundy);
        HostInput.SetMouseButton(0, false);
        ts.OnPointerUp(new PointerEventData(EventSystem.current) { position = HostInput.mousePosition });
        Host.Frames(2);
    }
}

// J33 tutorial, J34 cameras, J36 character choice, J37 menu panel, title and way back, J38 end stats.
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Menu-scene helpers: the tutorial toggle, the play button, tutorial prompts, and a one-frame
/// mouse click.
/// </summary>
public static class MenuScena
{
    /// <summary>The menu's tutorial toggle, its On Value Changed wired to changeTutData.</summary>
    public static Toggle Przelacznik()
    {
        Toggle t = Scena.Dodaj<Toggle>("samouczek");
        showTutorial s = t.gameObject.AddComponent<showTutorial>();
        // The listener ignores the new value and calls changeTutData. J33 expects the toggle on
        // with "tutorial" at 0 after a frame, and "tutorial" at 1 once it is turned off.
        t.onValueChanged.AddListener(_ => s.changeTutData());
        return t;
    }

    /// <summary>The menu's play button: the level (scene 1) loads at the end of the frame.</summary>
    public static void Graj()
    {
        SceneManager.LoadScene(1);
        Host.Frame();
    }

    /// <summary>A tutorial prompt (a CanvasGroup with its step) under parent, or as a Resources prefab.</summary>
    public static GameObject Podpowiedz(string nazwa, int krok, Transform parent = null)
    {
        // With a parent, the prompt is a plain child used in place. Without one, it is a Resources
        // prefab under "Tutorial Data", which the tutorial later instantiates, so it shows up
        // named "<name>(Clone)".
        GameObject p = parent ? Scena.Obiekt(nazwa, parent) : Scena.Zasob("Tutorial Data", nazwa);
        p.AddComponent<CanvasGroup>();
        // currentProgress ties the prompt to the tutorial step that brings it up.
        p.AddComponent<tutorial_fade_in_out_ctrl>().currentProgress = krok;
        return p;
    }

    public static void Klik(float potem)
    {
        // The press is held for exactly one frame and then released. Time then runs for potem
        // seconds so the step's fades and walks can finish.
        HostInput.SetMouseButton(0, true);
        Host.Frame();
        HostInput.SetMouseButton(0, false);
        Host.RunFor(potem);
    }
}

public class MenuTests
{
    [Fact]
    public void J33_SamouczekPrzechodziKrokiIczekaNaDeski()
    {
        Scena.Nowa();
        Toggle przel = MenuScena.Przelacznik();
        Host.Frame();
        Assert.True(przel.isOn);
        Assert.Equal(0, PlayerPrefs.GetInt("tutorial"));
        MenuScena.Graj();

        // The floor is widened to 2000 so that the walks the tutorial drives, to x 11.1 and later
        // 18.6, stay on ground.
        Scena.Podloga().GetComponent<BoxCollider>().size = new Vector3(2000, 1, 2000);
        mainCharacterCtrl g = GraczScena.Gracz();
        instalujDane d = Scena.Poziom(g);
        // A camera chain baza > rig > kamera, tagged MainCamera, for the tutorial to use.
        Scena.Obiekt("kamera", Scena.Obiekt("rig", Scena.Obiekt("baza").transform).transform, "MainCamera").AddComponent<Camera>();
        tutorialCtrl tut = Scena.Dodaj<tutorialCtrl>("tutorial");
        // A fully transparent overlay Image; the test later expects it to be disabled once no
        // prompt is left.
        tut.gameObject.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        // Holds 29 step flags; this test reads indexes 4 and 7.
        tut.progressData = new bool[29];
        tut.enemies = Scena.Obiekt("enemies");
        tut.strzelanieUI = Scena.Obiekt("strzelanieUI", g.UIGry.transform).transform;
        tut.tabelaInwentarza = Scena.Dodaj<Button>("tabelaInwentarza", g.UIGry.transform).transform;
        // The first prompt holds two hints: the joystick (step 0) and the touchpad (step 1), which
        // starts hidden.
        GameObject joy = Scena.Zasob("Tutorial Data", "1.Joystick&TouchPad");
        MenuScena.Podpowiedz("joystick", 0, joy.transform);
        GameObject touch = MenuScena.Podpowiedz("touchpad", 1, joy.transform);
        touch.SetActive(false);
        // nazwy and kroki pair by index, so "3.tree" is step 3 and "8.DragDropWoodPlanks" is step
        // 9. Both arrays must keep the same length.
        string[] nazwy = { "2.buttons", "3.tree", "4.cutFaster", "5.CollectAllWoodPlanks", "7.Bonfire", "8.DragDropWoodPlanks", "9.CloseTable" };
        int[] kroki = { 2, 3, 5, 6, 8, 9, 10 };
        tut.wholeTable = Scena.Obiekt("wholeTable", g.UIGry.transform).transform;
        tut.downTable = Scena.Obiekt("downTable", g.UIGry.transform).transform;
        // The lower item bar is nested under downTable, so the plank dropped into its first slot
        // near the end lies inside downTable.
        d.tabelaItemowDolna.SetParent(Scena.Obiekt("pasek", tut.downTable).transform);
        for (int i = 0; i < nazwy.Length; i++) MenuScena.Podpowiedz(nazwy[i], kroki[i]);
        // A tree whose div child takes the cutting hits. It uses the level's sounds, and its fruit
        // is a prefab with a Rigidbody and zniszcz.
        roslinaDiv drzewo = Scena.Dodaj<roslinaDiv>("div", Scena.Obiekt("drzewo").transform);
        drzewo.gameObject.AddComponent<Animator>();
        drzewo.gameObject.AddComponent<BoxCollider>();
        drzewo.aSource = drzewo.gameObject.AddComponent<AudioSource>();
        drzewo.clips = d.wszystkieDzwieki;
        GameObject owoc = Host.Prefab("owoc");
        owoc.AddComponent<Rigidbody>();
        owoc.AddComponent<zniszcz>();
        drzewo.owoc = new[] { owoc };

        // After 1.2 s, the level is stored as 1 and this object is the singleton. Enemies are
        // hidden, and the player's Rigidbody stays off until the movement steps end.
        Host.RunFor(1.2f);
        Assert.Equal(1, PlayerPrefs.GetInt("lvl"));
        Assert.Same(tut, tutorialCtrl.getInstance);
        Assert.False(tut.enemies.activeSelf);
        Assert.False(g._rBody.enabled);
        // The first click reveals the touchpad hint. The second click replaces the joystick prompt
        // with 2.buttons.
        MenuScena.Klik(2f);
        Assert.True(tut.transform.GetChild(0).GetChild(1).gameObject.activeSelf);
        MenuScena.Klik(2f);
        Assert.Equal("2.buttons(Clone)", tut.transform.GetChild(0).name);
        // The third click, with 6 s to run, walks the player to x 11.1 and brings up the tree
        // prompt.
        MenuScena.Klik(6f);
        Assert.Equal(11.1f, g.transform.position.x, 3);
        Assert.Equal("3.tree(Clone)", tut.transform.GetChild(0).name);
        // The fourth click moves the shooting UI under the tutorial object and gives the player
        // its Rigidbody back.
        MenuScena.Klik(1f);
        Assert.Same(tut.transform, tut.strzelanieUI.parent);
        Assert.True(g._rBody.enabled);

        // The tree is cut through its hitten coroutine, started by name with 100. Within 4 s, step
        // 4 is flagged, the shooting UI returns under UIGry, and cutFaster shows.
        drzewo.StartCoroutine("hitten", 100);
        Host.RunFor(4f);
        Assert.True(tut.progressData[4]);
        Assert.Same(g.UIGry.transform, tut.strzelanieUI.parent);
        Assert.Equal("4.cutFaster(Clone)", tut.transform.GetChild(0).name);
        // Two more clicks leave no prompt and disable the overlay. Step 7 stays false until the
        // plank count is written.
        MenuScena.Klik(2f);
        MenuScena.Klik(1f);
        Assert.Equal(0, tut.transform.childCount);
        Assert.False(tut.GetComponent<Image>().enabled);
        Assert.False(tut.progressData[7]);

        // Five planks in PlayerPrefs flag step 7 on the next frame. The inventory button stays
        // locked while the player walks to x 18.6 over 5 s. Then the bonfire prompt shows, and the
        // button is moved under the tutorial and unlocked.
        PlayerPrefs.SetInt("item_deska_klocek_count", 5);
        Host.Frame();
        Assert.True(tut.progressData[7]);
        Assert.False(tut.tabelaInwentarza.GetComponent<Button>().interactable);
        Host.RunFor(5f);
        Assert.Equal(18.6f, g.transform.position.x, 3);
        Assert.Equal("7.Bonfire(Clone)", tut.transform.GetChild(0).name);
        Assert.Same(tut.transform, tut.tabelaInwentarza.parent);
        Assert.True(tut.tabelaInwentarza.GetComponent<Button>().interactable);

        // Step 9 destroys the bonfire prompt and waits for the end of the frame, when it is gone,
        // before it brings the new prompt (child 2) to the front; step 10 then destroys that prompt.
        MenuScena.Klik(1f);
        Assert.Equal("8.DragDropWoodPlanks(Clone)", tut.transform.GetChild(0).name);
        // A plank item placed in the first slot completes the drag step. Within 2 s, downTable is
        // back under UIGry and 9.CloseTable shows.
        Scena.Obiekt("item_deska_klocek", d.tabelaItemowDolna.GetChild(0).GetChild(0));
        Host.RunFor(2f);
        Assert.Same(g.UIGry.transform, tut.downTable.parent);
        Assert.Equal("9.CloseTable(Clone)", tut.transform.GetChild(0).name);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J33_WylaczonySamouczekZnika()
    {
        Scena.Nowa();
        Toggle przel = MenuScena.Przelacznik();
        Host.Frame();
        // Turning the toggle off writes 1. The level then destroys the tutorial within two frames,
        // clears the singleton, and leaves the player's Rigidbody on.
        przel.isOn = false;
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));
        MenuScena.Graj();
        mainCharacterCtrl g = GraczScena.Gracz();
        tutorialCtrl tut = Scena.Dodaj<tutorialCtrl>("tutorial");
        Host.Frames(2);
        // Unity's overloaded bool conversion reads a destroyed object as false.
        Assert.False(tut);
        Assert.True(tutorialCtrl.getInstance == null);
        Assert.True(g._rBody.enabled);
    }

    [Fact]
    public void J34_KameraOrbitujeIObracaPostacDrugaPodaza()
    {
        Scena.Nowa();
        Transform postac = Scena.Obiekt("postac").transform;
        postac.position = new Vector3(0, 1, 0);
        var orbita = Scena.Dodaj<MouseOrbitImproved>("kamera");
        // The orbit camera circles the same transform it turns, so mouse yaw turns the character.
        orbita.target = orbita.postac = postac;
        Transform auto = Scena.Obiekt("auto").transform;
        auto.position = new Vector3(10, 0, 0);
        // The car stands at x 10 facing +x, which is yaw 90.
        auto.eulerAngles = new Vector3(0, 90, 0);
        var za = Scena.Dodaj<smoothFollow2>("kamera2");
        za.target = auto;

        HostInput.SetAxis("Mouse X", 0.5f);
        HostInput.SetAxis("Mouse Y", -1f);
        // Over 50 frames of mouse input, the cursor locks and the character turns only about y.
        // eulerAngles wrap into 0–360, so 300 is the same heading as −60.
        Host.Frames(50);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(0f, postac.eulerAngles.x, 3);
        Assert.Equal(300f, postac.eulerAngles.y, 2);
        Transform k = orbita.transform;
        // Downward mouse input pitches the camera to 80°. It still keeps 5 units from the
        // character and looks straight at it.
        Assert.Equal(80f, k.eulerAngles.x, 2);
        Assert.Equal(5f, Vector3.Distance(k.position, postac.position), 3);
        Assert.True(Vector3.Angle(k.forward, postac.position - k.position) < 0.1f);
        // An obstacle 2 units out brings the camera up to it, in front of it.
        HostInput.SetAxis("Mouse X", 0f);
        HostInput.SetAxis("Mouse Y", 0f);
        // The sphere of radius 0.5 sits 2.5 units out along the camera line. Its near face is
        // therefore 2.5 − 0.5 = 2 units from the character, which is where the camera must stop.
        Stwory.Kula("sciana", postac.position + (k.position - postac.position).normalized * 2.5f, 0.5f);
        Host.Frames(5);
        Assert.Equal(2f, Vector3.Distance(k.position, postac.position), 2);

        // After 3 s, the follow camera sits at (7, 3, 0): 3 units behind the car along its forward
        // +x, 3 units up, and looking at it.
        Host.RunFor(3f);
        Assert.True(Vector3.Distance(za.transform.position, new Vector3(7, 3, 0)) < 0.01f);
        Assert.True(Vector3.Angle(za.transform.forward, auto.position - za.transform.position) < 1f);
    }

    [Fact]
    public void J36_PoziomOdblokowujePostacWybranaWGrze()
    {
        Scena.Nowa();
        // Player level 3 unlocks the first three of the four characters.
        PlayerPrefs.SetInt("lvlOfPlayer", 3);
        var lista = Scena.Dodaj<unlockAndSetCharacter>("postacie");
        for (int i = 0; i < 4; i++)
        {
            Toggle t = Scena.Dodaj<Toggle>("p" + i, lista.transform);
            // Only toggle 0 starts interactable. Each toggle carries ikona, ramka and klodka
            // children.
            t.interactable = i == 0;
            foreach (string c in new[] { "ikona", "ramka", "klodka" }) Scena.Obiekt(c, t.transform);
        }
        Host.Frame();
        for (int i = 0; i < 4; i++)
        {
            Transform t = lista.transform.GetChild(i);
            // After one frame, toggles 0–2 are interactable. Toggles 1 and 2, newly unlocked, lose
            // one child each, while 0 and the still-locked 3 keep all three.
            Assert.Equal(i < 3, t.GetComponent<Toggle>().interactable);
            Assert.Equal(i == 1 || i == 2 ? 2 : 3, t.childCount);
        }
        // Character 2 is picked before the level loads. The level then shows only model 2 and
        // family child 2, hangs the weapons under that model's weaponsPokemon.w, and drives its
        // Animator.
        lista.selectedP(2);
        MenuScena.Graj();

        Scena.Podloga();
        mainCharacterCtrl g = GraczScena.Gracz();
        Scena.Poziom(g);
        Host.Frames(3);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(i == 2, g.pokemons[i].activeSelf);
            Assert.Equal(i == 2, g.family.GetChild(i).gameObject.activeSelf);
        }
        Assert.Same(g.pokemons[2].GetComponent<weaponsPokemon>().w, g.bronie.parent);
        HostInput.SetAxis("Vertical", 1f);
        Host.Frames(2);
        Assert.True(g.pokemons[2].GetComponent<Animator>().GetBool("biegnie"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J37_PanelPoziomuTytulIPowrotDoMenu()
    {
        Scena.Nowa();
        // Level 4, 35 exp and 250 coins appear behind the panel's labels, with exp shown out of
        // 100.
        PlayerPrefs.SetInt("lvlOfPlayer", 4);
        PlayerPrefs.SetInt("exp", 35);
        PlayerPrefs.SetInt("monety", 250);
        Application.productName = "Dino";
        var panel = Scena.Dodaj<lvlExpCoins>("panel");
        foreach (string n in new[] { "lvl", "exp", "monety" }) Scena.Dodaj<Text>(n, panel.transform);
        Text tytul = Scena.Dodaj<Text>("tytul");
        tytul.gameObject.AddComponent<getTitle>();
        Button powrot = Scena.Dodaj<Button>("powrot");
        // The return button's click calls loadLvl.load, which must load menu scene 0 within one
        // frame.
        powrot.onClick.AddListener(powrot.gameObject.AddComponent<loadLvl>().load);
        Host.Frame();

        Assert.Equal("等级：4", panel.transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("经验：35/100", panel.transform.GetChild(1).GetComponent<Text>().text);
        Assert.Equal("金币：250", panel.transform.GetChild(2).GetComponent<Text>().text);
        Assert.Equal("Dino", tytul.text);
        powrot.onClick.Invoke();
        Host.Frame();
        Assert.Equal(new[] { "0" }, SceneManager.Loaded);
    }

    [Fact]
    public void J38_StatystykiKoncaWyplacajaZaZabitych()
    {
        Scena.Nowa();
        PlayerPrefs.SetInt("killedEnemies", 4);
        PlayerPrefs.SetInt("expGained", 60);
        PlayerPrefs.SetInt("coinsEarned", 7);
        PlayerPrefs.SetInt("monety", 100);
        var s = Scena.Dodaj<statsEnd>("stats");
        s.txt = new Text[4];
        for (int i = 0; i < 4; i++) s.txt[i] = Scena.Dodaj<Text>("t" + i);
        // The payout per kill is 25, so 4 × 25 = 100 is added to the 100 coins held, giving 200.
        // The coinsEarned label still shows the stored 7. txt[1] is not checked.
        s.kwota = 25;
        Host.Frame();

        Assert.Equal("杀敌数：4", s.txt[0].text);
        Assert.Equal("经验获取：60", s.txt[2].text);
        Assert.Equal("金币获取：7", s.txt[3].text);
        Assert.Equal(200, PlayerPrefs.GetInt("monety"));
    }
}

// J18-J26, J35: survival and nature — hunger and thirst, campfire, rest, stones, the families, eggs,
// day and night, the world generator, spinning pickups and timed removal.
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builds survival scenes and checks them. The static Przetrwanie helpers assemble a level with
/// player, floor, camera, eight bar slots and a campfire, plus trigger boxes, food, family members
/// and a wait loop. The tests then drive frames through Host and assert on bars, PlayerPrefs, UI
/// text and object lifetimes. They cover hunger and thirst, the campfire's flame and food store,
/// rest, stone pickup, a hungry triceratops, the family's walk, sleep, gardening and hp, egg
/// hatching, day and night with rain, grid generation, and spinning pickups with timed removal.
/// </summary>
public static class Przetrwanie
{
    /// <summary>The level with its player (info label, sound), floor, main camera, hunger/thirst bars and campfire.</summary>
    public static mainCharacterCtrl Poziom(Vector3 gdzie, out eatingAndDrinking paski) { return Poziom(gdzie, out paski, out _); }
    /// <summary>
    /// The order matters: the level gets its player first, then the camera, bars and campfire are
    /// added. Tests reach bars by index through GetChild. Bar 0 is read for food, bar 1 warns on
    /// low water and bar 3 on the wife's low food.
    /// </summary>
    public static mainCharacterCtrl Poziom(Vector3 gdzie, out eatingAndDrinking paski, out fireplaceCtrl ognisko)
    {
        Scena.Nowa();
        Scena.Podloga();
        mainCharacterCtrl g = Scena.Gracz(gdzie);
        g.info = Scena.Dodaj<Text>("info");
        g.gameObject.AddComponent<AudioSource>();
        Scena.Poziom(g);
        Kamera();
        paski = Scena.Dodaj<eatingAndDrinking>("paski");
        // Each of the eight bars has an Image as child 0 (its fill) and a Text as child 1 (its
        // label). Its Animator starts disabled, so finding it enabled shows that the bar was set
        // to warn.
        for (int i = 0; i < 8; i++)
        {
            GameObject bar = Scena.Obiekt("pasek" + i, paski.transform);
            bar.AddComponent<Animator>().enabled = false;
            Scena.Dodaj<Image>("img", bar.transform);
            Scena.Dodaj<Text>("txt", bar.transform);
        }
        // The campfire sits at (0,1,0) with a 2-unit box, so a player at the origin overlaps it.
        // Tests that need distance place the player at x 20 or move the fire away.
        ognisko = Ognisko();
        return g;
    }

    public static Camera Kamera()
    {
        // Tagged MainCamera so Camera.main finds it. Child 0 is the empty c0 and child 1 is the
        // inactive rain particle system, which the day-night test takes by index 1.
        GameObject k = Scena.Obiekt("Main Camera", null, "MainCamera");
        k.transform.position = new Vector3(0, 10, -20);
        Scena.Obiekt("c0", k.transform);
        Scena.Dodaj<ParticleSystem>("deszcz", k.transform).gameObject.SetActive(false);
        return k.AddComponent<Camera>();
    }

    public static GameObject Wyzwalacz(string name, Vector3 gdzie, string tag = null, float rozmiar = 1f)
    {
        // Gives a trigger box with edge rozmiar centred on gdzie. It is the base of every pickup,
        // bed, lake and the campfire here.
        GameObject o = Scena.Obiekt(name, null, tag);
        o.transform.position = gdzie;
        var b = o.AddComponent<BoxCollider>();
        b.isTrigger = true;
        b.size = Vector3.one * rozmiar;
        return o;
    }

    public static GameObject Jedzenie(string name, Vector3 gdzie, string tag = "food")
    {
        // In the tests a name like "1. banan_owoc" raises the banan count and feeds the bar, while
        // "Meat" raises foodCount.
        GameObject o = Wyzwalacz(name, gdzie, tag);
        o.AddComponent<AudioSource>();
        o.AddComponent<MeshRenderer>();
        o.AddComponent<regenerateFoodOrWater>();
        return o;
    }

    public static fireplaceCtrl Ognisko()
    {
        GameObject o = Wyzwalacz("ognisko", new Vector3(0, 1, 0), null, 2f);
        Scena.Obiekt("ikona", o.transform);
        // infoPanel's child 0 is the Text the tests read for messages, and the panel starts
        // hidden. The two countInfo labels are read as stored/capacity, e.g. "1/2" or "0/2".
        var f = o.AddComponent<fireplaceCtrl>();
        f.uiMeatCount = Scena.Dodaj<Text>("mieso");
        f.meatPanel = Scena.Obiekt("meatPanel");
        f.infoPanel = Scena.Obiekt("infoPanel");
        Scena.Dodaj<Text>("t", f.infoPanel.transform);
        f.infoPanel.SetActive(false);
        f.ps = Scena.Dodaj<ParticleSystem>("plomien", o.transform);
        f.countInfo = new[] { Scena.Dodaj<TextMesh>("c1"), Scena.Dodaj<TextMesh>("c2") };
        return f;
    }

    /// <summary>Wife or son with walk points, a bed (wakeUpCtrl) and a hp bar whose parent holds the attention image.</summary>
    public static wifeAndSonCtrl Rodzina(string name, Vector3 gdzie)
    {
        GameObject o = Scena.Obiekt(name, null, "family");
        o.transform.position = gdzie;
        o.AddComponent<Animator>();
        o.AddComponent<AudioSource>();
        o.AddComponent<UnityEngine.AI.NavMeshAgent>();
        var w = o.AddComponent<wifeAndSonCtrl>();
        w.punktySpaceru = Scena.Obiekt("punkty").transform;
        // Two walk points ten units either side of gdzie along x; the bed follows ten units ahead
        // along z.
        foreach (float x in new[] { -10f, 10f })
            Scena.Obiekt("p", w.punktySpaceru).transform.position = gdzie + new Vector3(x, 0, 0);
        w.myBed = Wyzwalacz("lozko", gdzie + new Vector3(0, 0, 10), null, 2f).transform;
        w.myBed.gameObject.AddComponent<wakeUpCtrl>();
        w.rightHand = Scena.Obiekt("reka", o.transform).transform;
        w.garden = Scena.Obiekt("ogrod").transform;
        w.bonesToPlay = Scena.Obiekt("kosci").transform;
        // The single bone is kinematic, so physics leaves it where it was placed.
        Scena.Obiekt("kosc", w.bonesToPlay).AddComponent<Rigidbody>().isKinematic = true;
        w.weapons = Scena.Obiekt("bronie", o.transform);
        Transform pasek = Scena.Obiekt("pasek").transform;
        w.myHpImg = Scena.Dodaj<Image>("hp", pasek);
        Scena.Dodaj<Image>("uwaga", pasek);
        return w;
    }

    public static bool Czeka(System.Func<bool> warunek, float sekundy, float dt = 0.05f)
    {
        // Steps frames of dt until warunek holds or sekundy pass, then checks once more so a
        // condition met on the last frame still counts; e.g. 4 s at 0.02 allows 200 frames. It
        // returns false instead of failing, so callers either assert on it or ignore it just to
        // wait.
        for (float t = 0; t < sekundy && !warunek(); t += dt) Host.Frame(dt);
        return warunek();
    }
}

public class PrzetrwanieTests
{
    [Fact]
    public void J18_PaskiSpadajaOstrzegajaAPustyZabija()
    {
        // The player starts away from the campfire at x 20, so the bars only fall.
        mainCharacterCtrl g = Przetrwanie.Poziom(new Vector3(20, 1.1f, 0), out eatingAndDrinking p);
        Host.RunFor(10f, 0.1f);
        // After 10 s, food between 95 and 98.9 means it drained by about 0.1 to 0.5 per second
        // from 100. The label shows the rounded value and the fill is food/100, e.g. 97 gives
        // 0.97.
        Assert.InRange(p.foodAmount, 95f, 98.9f);
        Assert.Equal($"食物 {Mathf.Round(p.foodAmount)}/100", p.transform.GetChild(0).GetChild(1).GetComponent<Text>().text);
        Assert.Equal(p.foodAmount / 100f, p.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount, 3);

        // The wife's food at 20 must within 3 s set the expected warning in the info label and
        // enable bar 3's animator.
        p.foodAmountWife = 20f;
        Host.RunFor(3f, 0.1f);
        Assert.Equal("你的宝宝快饿死了", g.info.text);
        Assert.True(p.transform.GetChild(3).GetComponent<Animator>().enabled);

        // Low water replaces that message within a single frame and enables bar 1's animator.
        p.waterAmount = 15f;
        Host.Frame();
        Assert.Equal("饮水不足", g.info.text);
        Assert.True(p.transform.GetChild(1).GetComponent<Animator>().enabled);
        Assert.Empty(Host.Errors);

        // An empty son's bar kills at once: cameraDie is active the next frame, and about 2 s
        // later scene 0 is loaded.
        p.foodAmountSon = 0f;
        Host.Frame();
        Assert.True(g.cameraDie.activeSelf);
        Host.RunFor(2.1f, 0.1f);
        Assert.Contains("0", UnityEngine.SceneManagement.SceneManager.Loaded);
    }

    [Fact]
    public void J18_OwocMiesoIWodaUzupelniajaPaski()
    {
        mainCharacterCtrl g = Przetrwanie.Poziom(new Vector3(0, 1.1f, 0), out eatingAndDrinking p, out fireplaceCtrl f);
        // The fire is moved to z 40 so the walk along x never passes it.
        f.transform.position = new Vector3(0, 1, 40);
        GameObject owoc = Przetrwanie.Jedzenie("1. banan_owoc", new Vector3(3, 1, 0));
        GameObject mieso = Przetrwanie.Jedzenie("Meat", new Vector3(6, 1, 0));
        // The lake box at x 11 with edge 3 spans 9.5 to 12.5. Waiting until x passes 10.5
        // therefore leaves the player inside it, after crossing the fruit at x 3 and the meat at x
        // 6.
        Przetrwanie.Wyzwalacz("jezioro", new Vector3(11, 1, 0), "water", 3f).AddComponent<regenerateFoodOrWater>();
        Host.Frames(2);
        p.foodAmount = 50f;
        p.waterAmount = 50f;

        HostInput.SetAxis("Horizontal", 1f);
        Assert.True(Przetrwanie.Czeka(() => g.transform.position.x > 10.5f, 4f, 0.02f));
        HostInput.SetAxis("Horizontal", 0f);
        // From 50, the fruit adds about 3.5 to 9 food after drain. The meat goes into the store
        // instead, shown as x1. Both pickups vanish within 2 s while standing in the lake lifts
        // water to about 60.
        Assert.InRange(p.foodAmount, 53.5f, 59f);
        Assert.Equal(1, PlayerPrefs.GetInt("banan"));
        Assert.Equal(1, PlayerPrefs.GetInt("foodCount"));
        Assert.Equal("x1", f.uiMeatCount.text);
        Host.RunFor(2f);
        Assert.False(owoc);
        Assert.False(mieso);
        Assert.InRange(p.waterAmount, 58f, 62f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J19_OgniskoGasnieDrewnoJedzenieIKarmienieRodziny()
    {
        mainCharacterCtrl g = Przetrwanie.Poziom(new Vector3(20, 1.1f, 0), out eatingAndDrinking p, out fireplaceCtrl f);
        GameObject mieso = Scena.Obiekt("Meat", null, "food");
        // The meat given to g.meat is parked far off at (100,5,100) with gravity off, so nothing
        // in the scene touches it.
        mieso.transform.position = new Vector3(100, 5, 100);
        mieso.AddComponent<Rigidbody>().useGravity = false;
        mieso.AddComponent<HingeJoint>();
        mieso.AddComponent<SphereCollider>().isTrigger = true;
        mieso.AddComponent<regenerateFoodOrWater>();
        mieso.AddComponent<AudioSource>();
        g.meat = mieso;
        wifeAndSonCtrl zona = Przetrwanie.Rodzina("wife", new Vector3(-15, 0, 0));
        wifeAndSonCtrl syn = Przetrwanie.Rodzina("son", new Vector3(0, 0, -15));
        // After 5 s the flame reads 90, the particle start size 2.7, and both family members are
        // registered with the fire.
        Host.RunFor(5f);
        Assert.InRange(f.flameValue, 89.9f, 90.1f);
        Assert.Equal(2.7f, f.ps.main.startSize.constant, 1);
        Assert.Equal(2, f.family.Count);

        // A plank dropped from y 4 onto the fire must be consumed within a second and raise the
        // flame by about 7 to 8.
        GameObject deska = Scena.Obiekt("deska", null, "item_deska_klocek");
        deska.transform.position = new Vector3(0, 4, 0);
        deska.AddComponent<BoxCollider>();
        deska.AddComponent<Rigidbody>();
        Host.RunFor(1f);
        Assert.False(deska);
        Assert.InRange(f.flameValue, 97f, 98.1f);

        // With nothing stored, eat only shows the no-food message. With 3 stored and hp at 300
        // (500 minus 200), eating refills food to 100, heals to 400 and leaves x2.
        f.eat();
        Assert.Equal("你没有任何吃的了，可以打猎或者收集果实。", f.infoPanel.transform.GetChild(0).GetComponent<Text>().text);
        PlayerPrefs.SetInt("foodCount", 3);
        globalData.dane.hpGracza(-200);
        p.foodAmount = 40f;
        f.eat();
        Assert.Equal(100f, p.foodAmount);
        Assert.Equal("400 生命", globalData.dane.hp.text);
        Assert.Equal("x2", f.uiMeatCount.text);

        // dropFood checks distance first, reporting too far at x 20. At x 6 it succeeds, hides the
        // panel and the fire shows 1 of 2.
        f.dropFood();
        Assert.Equal("你离篝火太远了，离近一点喂养宝宝。", f.infoPanel.transform.GetChild(0).GetComponent<Text>().text);
        g.transform.position = new Vector3(6, 1.1f, 0);
        f.dropFood();
        Assert.False(f.infoPanel.activeSelf);
        Assert.Equal("1/2", f.countInfo[1].text);
        Host.RunFor(3f);
        // The dropped meat is held in f.meats and falls below y 2.
        Assert.Single(f.meats);
        Assert.True(f.meats[0].transform.position.y < 2f);

        // The second drop empties the store (3, minus one eaten, minus two dropped). The third
        // meets the fire's capacity of 2 and shows the full message.
        f.dropFood();
        Assert.Equal(0, PlayerPrefs.GetInt("foodCount"));
        f.dropFood();
        Assert.Equal("篝火满了", f.infoPanel.transform.GetChild(0).GetComponent<Text>().text);
        // Within 20 s the family eats both pieces. The fire's count falls to 0, meats empties,
        // both bars pass 99, and no Meat object remains in either right hand.
        Assert.True(Przetrwanie.Czeka(() => f.foodCount == 0, 20f));
        Assert.Empty(f.meats);
        Assert.Equal("0/2", f.countInfo[0].text);
        Assert.True(p.foodAmountWife > 99f && p.foodAmountSon > 99f);
        Assert.DoesNotContain(zona.rightHand.Cast<Transform>().Concat(syn.rightHand.Cast<Transform>()), t => t.name.StartsWith("Meat"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J20_OdpoczynekPrzywraca500Zycia()
    {
        mainCharacterCtrl g = Przetrwanie.Poziom(new Vector3(0, 1.1f, 0), out _);
        var odpoczynek = Przetrwanie.Wyzwalacz("lozko", new Vector3(0, 1, 10)).AddComponent<takeArest>();
        odpoczynek.restAnim = Scena.Dodaj<Animator>("restAnim");
        odpoczynek.restAnim.enabled = false;
        Host.Frames(2);
        // 500 minus 150 gives 350; stepping into the bed's trigger must play restAnim and set hp
        // to exactly 500.
        globalData.dane.hpGracza(-150);
        Assert.Equal("350 生命", globalData.dane.hp.text);
        g.transform.position = new Vector3(0, 1.1f, 10);
        Host.Frames(2);
        Assert.True(odpoczynek.restAnim.enabled);
        Assert.True(odpoczynek.restAnim.GetCurrentAnimatorStateInfo(0).IsName("restAnim"));
        Assert.Equal(500, globalData.dane.hpWartosc);
        Assert.Equal("500 生命", globalData.dane.hp.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J21_PodniesionyKamienDodajeNozDoAmunicji()
    {
        mainCharacterCtrl g = Przetrwanie.Poziom(new Vector3(0, 1.1f, 0), out _);
        GameObject kamien = Przetrwanie.Wyzwalacz("kamien", new Vector3(0, 1, 5));
        kamien.AddComponent<collectStone>();
        Host.Frames(2);
        // Selecting the knife shows its ammo of 1. Touching the stone removes it, saves 2 under
        // ammoNoz_m, shows 2 and plays sound 0 as a one-shot.
        instalujDane.getInstance.ustawBron("noz");
        Assert.Equal("1", globalData.dane.ammoCount.text);
        g.transform.position = new Vector3(0, 1.1f, 5);
        Host.Frames(2);
        Assert.False(kamien);
        Assert.Equal(2, PlayerPrefs.GetInt("ammoNoz_m"));
        Assert.Equal("2", globalData.dane.ammoCount.text);
        Assert.Contains(Sounds.Log, s => s.oneShot && s.clip == globalData.dane.wszystkieDzwieki[0]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J22_GlodnyTriceratopsIdzieDoOwocuIZamykaPanelJedzenia()
    {
        // The player is kept far off at x 30 so only the triceratops reacts to the food.
        Przetrwanie.Poziom(new Vector3(30, 1.1f, 0), out eatingAndDrinking p);
        GameObject panel = Scena.Obiekt("foodPanel");
        Scena.Obiekt("b0", panel.transform);
        Scena.Dodaj<Button>("b1", panel.transform);
        panel.SetActive(false);
        var swiat = Scena.Dodaj<tworzenieSwiata>("tworzenieSzescianow");
        swiat.gameObject.AddComponent<Image>();
        swiat.foodPanel = panel;
        swiat.toggles = new Toggle[0];
        GameObject t = Scena.Obiekt("triceratops", null, "family");
        t.AddComponent<UnityEngine.AI.NavMeshAgent>();
        t.AddComponent<Rigidbody>().isKinematic = true;
        var zasieg = t.AddComponent<SphereCollider>();
        zasieg.isTrigger = true;
        zasieg.radius = 6f;
        Scena.Dodaj<Animator>("model", t.transform);
        GameObject glodny = Scena.Obiekt("glodny", t.transform);
        glodny.SetActive(false);
        var tri = t.AddComponent<triceratopsFamilyCtrl>();
        tri.powieki = new[] { Scena.Obiekt("p0").transform, Scena.Obiekt("p1").transform };
        tri.water = Scena.Obiekt("woda").transform;
        tri.myHpImg = Scena.Dodaj<Image>("hp");
        // With food at 20 the triceratops shows glodny and plays the hungry state within a second,
        // yet stays at the origin.
        p.foodAmountTriceratops = 20f;
        Host.RunFor(1f);
        Assert.True(glodny.activeSelf);
        Assert.True(tri.anim.GetCurrentAnimatorStateInfo(0).IsName("hungry"));
        Assert.Equal(Vector3.zero, t.transform.position);

        // waitForFoodStatus opens the food panel at once. The fruit at x 4 lies inside the 6-unit
        // trigger.
        swiat.StartCoroutine("waitForFoodStatus");
        Assert.True(panel.activeSelf);
        GameObject owoc = Przetrwanie.Jedzenie("1. banan_owoc", new Vector3(4, 0, 0));
        Assert.True(Przetrwanie.Czeka(() => !owoc, 5f));
        // Eating grows the scale from 1 to 1.01 and adds about 10 food, from 20 to near 30. It
        // also closes the panel, enables the world's Image and resets behaviourOfFood to -1.
        Assert.Equal(1.01f, t.transform.localScale.x, 4);
        Assert.InRange(p.foodAmountTriceratops, 29.5f, 30f);
        Assert.False(panel.activeSelf);
        Assert.True(swiat.GetComponent<Image>().enabled);
        Assert.Equal(-1, swiat.behaviourOfFood);
        // A second later it is no longer hungry and has moved more than a unit from the fruit
        // spot.
        Host.RunFor(1f);
        Assert.False(glodny.activeSelf);
        Assert.True(Vector3.Distance(t.transform.position, new Vector3(4, 0, 0)) > 1f);
        // A fruit that leaves it below 25 with none nearby: it waits hungry, then walks once food rises.
        p.foodAmountTriceratops = 5f;
        owoc = Przetrwanie.Jedzenie("2. banan_owoc", t.transform.position);
        Assert.True(Przetrwanie.Czeka(() => !owoc, 5f));
        Host.RunFor(1f);
        // Raising food to 30 by hand must clear glodny within a second.
        p.foodAmountTriceratops = 30f;
        Host.RunFor(1f);
        Assert.False(glodny.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J23_ZonaSpacerujeIdzieSpacAGraczJaBudzi()
    {
        // The player starts at z -30, away from the wife at x 20 and her bed at (20,0,10).
        mainCharacterCtrl g = Przetrwanie.Poziom(new Vector3(0, 1.1f, -30), out _);
        wifeAndSonCtrl w = Przetrwanie.Rodzina("wife", new Vector3(20, 0, 0));
        var nma = w.GetComponent<UnityEngine.AI.NavMeshAgent>();
        Host.RunFor(3f);
        Assert.NotEqual(new Vector3(20, 0, 0), w.transform.position);
        // Up to 200 s is allowed for the walk to end in bed. Sleeping parents her to the bed,
        // turns the agent off and places her exactly 1.77 above it.
        Assert.True(Przetrwanie.Czeka(() => w.transform.parent == w.myBed, 200f, 0.1f));
        Assert.True(w.sleeping);
        Assert.False(nma.enabled);
        Assert.Equal(w.myBed.position + Vector3.up * 1.77f, w.transform.position);

        // Standing on the bed wakes her within two frames: she is unparented, her agent is back on
        // and she walks again.
        g.transform.position = w.myBed.position + Vector3.up * 1.1f;
        Host.Frames(2);
        Assert.Null(w.transform.parent);
        Assert.False(w.sleeping);
        Assert.True(nma.enabled);
        Vector3 tu = w.transform.position;
        Host.RunFor(3f);
        Assert.NotEqual(tu, w.transform.position);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J23_ZonaSadziKamiennyKlocekZUkrytymiSzczegolami()
    {
        mainCharacterCtrl g = Przetrwanie.Poziom(new Vector3(0, 1.1f, -30), out _);
        wifeAndSonCtrl w = Przetrwanie.Rodzina("wife", new Vector3(20, 0, 0));
        Transform miejsce = Scena.Obiekt("grzadka", w.garden).transform;
        // The only garden spot sits at x 25.
        miejsce.position = new Vector3(25, 0, 0);
        GameObject klocek = Host.Prefab("c_kamien_klocek");
        Scena.Obiekt("szczegoly", klocek.transform).AddComponent<MeshRenderer>();
        klocek.AddComponent<przyblizSzescian>();
        w.gardenObjects = new[] { klocek };
        Scena.Dodaj<Camera>("kamera").tag = "MainCamera";
        // Seed 3 fixes the random sequence, so the planting within 60 s is repeatable.
        Random.InitState(3);
        Assert.True(Przetrwanie.Czeka(() => miejsce.childCount > 0, 60f, 0.1f));
        Transform posadzony = miejsce.GetChild(0);
        // The planted cube sits 2.5 above the spot. Moving the main camera onto it must hide its
        // detail renderer within two frames.
        Assert.Equal(miejsce.position + Vector3.up * 2.5f, posadzony.position);
        Camera.main.transform.position = posadzony.position;
        Host.Frames(2);
        Assert.False(posadzony.GetChild(0).GetComponent<MeshRenderer>().enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J23_TrafionaRodzinaOstrzegaAPrzyZeruGraczGinie()
    {
        mainCharacterCtrl g = Przetrwanie.Poziom(new Vector3(0, 1.1f, -30), out _);
        wifeAndSonCtrl w = Przetrwanie.Rodzina("son", new Vector3(20, 0, 0));
        Host.Frames(2);
        // One hit shrinks the hp bar from 1 to 0.99, one hundredth per call. The warning clears
        // within 40 frames, and 100 calls in all bring hp to 0 and kill the player.
        w.myHp();
        Assert.Equal("宝宝正在被攻击！", g.info.text);
        Assert.Equal(0.99f, w.myHpImg.transform.localScale.x, 4);
        Host.Frames(40);
        Assert.Equal("", g.info.text);
        Assert.False(w.atttentionStarted);
        for (int i = 0; i < 99; i++) w.myHp();
        Assert.Equal(0, w.hp);
        Assert.True(g.cameraDie.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J24_JajoPo40sWykluwaDinozauraZSzansa81Procent()
    {
        Scena.Nowa();
        Scena.Obiekt("Player", null, "Player");
        Przetrwanie.Kamera();
        GameObject dino = Host.Prefab("enemy 1 3");
        // The prefab gets a model with animator, sound, renderer and a ui bar before it is
        // registered as "enemy 1 3" at scale 3, neutral.
        Transform model = Scena.Obiekt("postac1", dino.transform).transform;
        Scena.Obiekt("pasek", Scena.Obiekt("ui", model).transform);
        model.gameObject.AddComponent<Animator>();
        model.gameObject.AddComponent<AudioSource>();
        model.gameObject.AddComponent<SkinnedMeshRenderer>();
        dino.AddComponent<SphereCollider>();
        dino.AddComponent<UnityEngine.AI.NavMeshAgent>();
        dino.AddComponent<enemyCtrlSingle>().mojeZachowanie = enemyCtrlSingle.zachowanie.neutralny;
        dino.transform.localScale = Vector3.one * 3f;
        Assets.Register("enemy 1 3", dino);
        GameObject[] jaja = new GameObject[8];
        // Eight eggs named as a cloned egg item, 10 units apart along x.
        for (int i = 0; i < jaja.Length; i++)
        {
            jaja[i] = Scena.Obiekt("item_jajo_klocek(Clone)");
            jaja[i].transform.position = new Vector3(i * 10, 1, 0);
            jaja[i].AddComponent<createDino>();
        }
        // Seed 3 makes the hatch rolls repeatable. The range of 1 to 7 checks that neither none
        // nor all of the eight hatch.
        Random.InitState(3);
        Host.Frame(0.1f);
        // At 40 s every egg remains and no dinosaur exists. By 40.15 s the hatched ones exist but
        // are still disabled; by 40.25 s every egg is gone and each dinosaur runs at scale 1 and
        // speed 7, with createEgg off.
        Host.RunFor(39.9f, 0.1f);
        Assert.All(jaja, j => Assert.True(j));
        Assert.Empty(Object.FindObjectsOfType<enemyCtrlSingle>());
        Host.RunFor(0.15f, 0.05f);
        enemyCtrlSingle[] dinozaury = Object.FindObjectsOfType<enemyCtrlSingle>();
        Assert.InRange(dinozaury.Length, 1, jaja.Length - 1);
        Assert.All(dinozaury, d => Assert.False(d.enabled || d.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled));
        Host.RunFor(0.1f, 0.05f);
        Assert.All(jaja, j => Assert.False(j));
        Assert.All(dinozaury, d => Assert.True(d.enabled && d.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled));
        Assert.All(dinozaury, d => Assert.False(d.createEgg));
        Assert.All(dinozaury, d => Assert.Equal(Vector3.one, d.transform.localScale));
        Assert.All(dinozaury, d => Assert.Equal(7f, d.GetComponent<UnityEngine.AI.NavMeshAgent>().speed));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J25_NocPrzyciemniaDeszczPadaAJaskiniowcyPrzychodza()
    {
        Scena.Nowa();
        PlayerPrefs.SetInt("tutorial", 1);
        PlayerPrefs.SetInt("difficultyLevel", 1);
        Camera kamera = Przetrwanie.Kamera();
        GameObject chmury = Scena.Obiekt("chmury");
        chmury.AddComponent<ParticleSystem>();
        chmury.SetActive(false);
        var dn = Scena.Dodaj<dayNight>("slonce");
        var szum = dn.gameObject.AddComponent<AudioSource>();
        // A one-second looping clip, so isPlaying shows whether rain sound is on.
        szum.clip = AudioClip.Create("deszcz", 44100, 1, 44100, false);
        szum.loop = true;
        dn.grassMat = Scena.Dodaj<MeshRenderer>("trawa");
        dn.clouds = chmury;
        dn.caveMan = new[] { Host.Prefab("jaskiniowiec") };
        // Child 1 of the camera is the inactive rain system made by Kamera.
        GameObject deszcz = kamera.transform.GetChild(1).gameObject;

        // These checkpoints pin the light curve. At 135.5 s ambient is 0.5, grass red is 0.5 and a
        // caveman has spawned; 180 s later it is about 0.45; 44.5 s after that it reaches 0.9; 45
        // s more bring it near 0.83.
        Host.Frame(0.5f);
        Host.RunFor(135f, 0.5f);
        Assert.Equal(0.5f, RenderSettings.ambientIntensity, 2);
        Assert.Equal(0.5f, dn.grassMat.material.GetColor("_MainColor").r, 2);
        Assert.Contains(Host.SceneObjects(), o => o.name == "jaskiniowiec(Clone)");
        Host.RunFor(180f, 0.5f);
        Assert.InRange(RenderSettings.ambientIntensity, 0.445f, 0.46f);
        Host.RunFor(44.5f, 0.5f);
        Assert.Equal(0.9f, RenderSettings.ambientIntensity, 2);
        Host.RunFor(45f, 0.5f);
        Assert.InRange(RenderSettings.ambientIntensity, 0.82f, 0.84f);

        // First it waits out any clouds already showing. Then clouds must appear within 500 s with
        // rain and sound on, and both must stop when the clouds leave within 36 s.
        Przetrwanie.Czeka(() => !chmury.activeSelf, 40f, 0.5f);
        Assert.True(Przetrwanie.Czeka(() => chmury.activeSelf, 500f, 0.5f));
        Assert.True(deszcz.activeSelf);
        Assert.True(szum.isPlaying);
        Assert.True(Przetrwanie.Czeka(() => !chmury.activeSelf, 36f, 0.5f));
        Assert.False(deszcz.activeSelf);
        Assert.False(szum.isPlaying);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J26_GeneratorStawiaObiektyNaSiatceIPomijaZajete()
    {
        Scena.Nowa();
        GameObject drzewo = Host.Prefab("drzewo");
        Scena.Obiekt("model", drzewo.transform).AddComponent<BoxCollider>().size = new Vector3(2, 4, 2);
        GameObject skala = Scena.Obiekt("skala");
        skala.transform.position = new Vector3(0, 0, 20);
        skala.AddComponent<BoxCollider>();
        var gen = Scena.Dodaj<generator>("generator");
        gen.selectRange = new generator.rangeValues();
        // Cells are 20 apart on a 3 by 2 grid and filled in order, x outer and z inner. The rock
        // at (0,0,20) fills cell (0,20), which is skipped, so the four trees go to (0,0), (20,0),
        // (20,20) and (40,0).
        gen.sizeOfGrid = new generator.gridSize { x = 3, z = 2 };
        gen.objectsToCreate = 4;
        gen.randomize = false;
        gen.objects.Add(drzewo);
        Host.Frames(2);
        var stworzone = Host.SceneObjects().Where(o => o.name == "drzewo(Clone)").ToList();
        Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(20, 0, 0), new Vector3(20, 0, 20), new Vector3(40, 0, 0) },
            stworzone.Select(o => o.transform.position).ToArray());
        Assert.All(stworzone, o => Assert.True(o.transform.GetChild(0).gameObject.activeSelf));
        // selectRange.max ends at 1, matching the single entry in objects.
        Assert.Equal(1, gen.selectRange.max);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J35_ObrotWlaczaKolizjePoSekundzieAZniszczUsuwaPoCzasie()
    {
        Scena.Nowa();
        // Joining a room first lets PhotonNetwork.Instantiate create the networked wreck.
        PhotonHost.JoinOrCreateRoom("pokoj", null);
        GameObject moneta = Scena.Obiekt("moneta");
        moneta.AddComponent<BoxCollider>().enabled = false;
        moneta.AddComponent<rotateAround>();
        moneta.AddComponent<zniszcz>().czasDoZniszczenia = 2f;
        GameObject siec = Host.Prefab("wrak");
        siec.AddComponent<PhotonView>();
        Assets.Register("wrak", siec);
        GameObject wrak = PhotonNetwork.Instantiate("wrak", Vector3.zero, Quaternion.identity, 0);
        var z = wrak.AddComponent<zniszcz>();
        z.czasDoZniszczenia = 1.5f;
        z.multi = true;
        Host.Frame(0.02f);
        Host.RunFor(0.5f);
        // The coin spins at 180 degrees per second, so after 0.02 + 0.5 s it is at 93.6. Its
        // collider stays off until about one second, then turns on.
        Assert.Equal(180f * 0.52f, moneta.transform.eulerAngles.y, 1);
        Assert.False(moneta.GetComponent<BoxCollider>().enabled);
        Host.RunFor(0.5f);
        Assert.True(moneta.GetComponent<BoxCollider>().enabled);
        Assert.True(wrak);
        // The wreck, with a 1.5 s timer and multi set, is gone by 1.54 s. The coin, on a 2 s
        // timer, survives that and is gone by 2.04 s.
        Host.RunFor(0.52f);
        Assert.False(wrak);
        Assert.True(moneta);
        Host.RunFor(0.5f);
        Assert.False(moneta);
        Assert.Empty(Host.Errors);
    }
}

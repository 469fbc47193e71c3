// J7-J11: the player's guns, melee and throws (strzelajZbroni), human and machine enemies (przeciwnikCtrl),
// spawning (spawnPoint, lvlBasedScript) and level progress (poziomy).
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builders for the combat tests. Strzelec begins with Scena.Nowa, so in the tests that use it, it
/// is the first call.
/// </summary>
static class Walka
{
    /// <summary>The level and the player at (0, 1.1, 0) facing +z; strzelajZbroni on the player, its muzzle in front.</summary>
    public static strzelajZbroni Strzelec(out instalujDane d)
    {
        Scena.Nowa();
        Scena.Podloga();
        mainCharacterCtrl g = Gracz();
        d = Scena.Poziom(g);
        // A ParticleSystem named ogien under the player's pistolet weapon child.
        Scena.Dodaj<ParticleSystem>("ogien", d.wszystkieBronieGracza.Find("pistolet"));
        var s = g.gameObject.AddComponent<strzelajZbroni>();
        s.pktWystrzalu = Scena.Obiekt("lufa", g.transform).transform;
        // For the player at y 1.1, the muzzle lies at world (0, 1.5, 0.8), the same height at
        // which Cel places its targets.
        s.pktWystrzalu.localPosition = new Vector3(0, 0.4f, 0.8f);
        // Weapons, rockets and shots all start from the same point.
        s.pktUtworzeniaBroni = s.pktUtworzeniaRakiety = s.pktWystrzalu;
        s.obiektyDoRzucania = new GameObject[6];
        // Six throwables, rzut0 to rzut5. J8 expects noz to use 0, granat 1, koktajl and trucizna
        // 3, c4 4 and bazooka 5.
        for (int i = 0; i < 6; i++) s.obiektyDoRzucania[i] = Pocisk("rzut" + i);
        return s;
    }

    /// <summary>Scena.Gracz with the info label.</summary>
    static mainCharacterCtrl Gracz()
    {
        mainCharacterCtrl mcc = Scena.Gracz(new Vector3(0, 1.1f, 0));
        mcc.info = Scena.Dodaj<Text>("info");
        return mcc;
    }

    /// <summary>A thrown object or rocket: a small trigger with a Rigidbody and obiektRzucany.</summary>
    public static GameObject Pocisk(string name)
    {
        GameObject p = Host.Prefab(name);
        p.AddComponent<SphereCollider>().radius = 0.2f;
        // A trigger of radius 0.2, so it reports what it touches without colliding.
        p.GetComponent<SphereCollider>().isTrigger = true;
        p.AddComponent<Rigidbody>();
        p.AddComponent<obiektRzucany>();
        return p;
    }

    /// <summary>An enemy (scene object or prefab root) tagged przeciwnik: body box, engagement sphere, weapon named bron.</summary>
    public static przeciwnikCtrl Wrog(GameObject w, string bron = "pistolet", float zasieg = 15f)
    {
        w.tag = "przeciwnik";
        // The weapon named bron starts hidden under bronie, with its own ogien particles.
        Transform bronie = Scena.Obiekt("bronie", w.transform).transform;
        GameObject b = Scena.Obiekt(bron, bronie);
        b.SetActive(false);
        Scena.Dodaj<ParticleSystem>("ogien", b.transform);
        Transform lufa = Scena.Obiekt("lufa", w.transform).transform;
        lufa.localPosition = new Vector3(0, 0.4f, 0.8f);
        var mr = Scena.Dodaj<SkinnedMeshRenderer>("cialo", w.transform);
        // A 1 x 2 x 1 box for the body.
        w.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        var p = w.AddComponent<przeciwnikCtrl>();
        p.mojeBronie = bronie;
        p.mojPunktWystrzalu = p.mojPunktWyrzutu = lufa;
        p.mr = mr;
        p.mojAnimator = w.AddComponent<Animator>();
        p.mojeAudio = w.AddComponent<AudioSource>();
        p.nma = w.AddComponent<NavMeshAgent>();
        p.nma.enabled = false;
        p.sphere = w.AddComponent<SphereCollider>();
        p.sphere.isTrigger = true;
        // zasieg sets how near the player must come to engage the enemy. In J7 the radius is 1, so
        // the player, 10 units away, stays outside it.
        p.sphere.radius = zasieg;
        p.efektKrwi = Host.Prefab("krew");
        p.efektPodpalenia = Host.Prefab("ogien");
        p.mojeRzucaneBronie = new[] { Pocisk("granatWroga") };
        // The same granatWroga template serves as both its throwable and its rocket.
        p.rakieta = p.mojeRzucaneBronie[0];
        return p;
    }

    /// <summary>A spawn point of MC skin 0 at z, producing a "zombie" enemy with the given health.</summary>
    public static spawnPoint Spawn(float z, int max, int zdrowie)
    {
        var sp = Scena.Dodaj<spawnPoint>("spawn");
        sp.transform.position = new Vector3(0, 1.1f, z);
        sp.maxIloscJednostek = max;
        // 13 unit slots: index 0 holds the zombie here, and J10 puts its tanks at index 5.
        sp.jednostki = new GameObject[13];
        sp.jednostki[0] = Wrog(Host.Prefab("zombie"), "pistolet", 1f).gameObject;
        // Health is set on the prefab, so each clone spawns with it.
        sp.jednostki[0].GetComponent<przeciwnikCtrl>().mojeZdrowie = zdrowie;
        return sp;
    }

    /// <summary>Presses the fire button, holds it for the given time and lets go, as the on-screen button does.</summary>
    public static void Strzal(strzelajZbroni s, float trzymaj = 0.1f)
    {
        s.strzelaj();
        Host.RunFor(trzymaj);
        s.przestanStrzelac();
        // The 0.3 s after release lets the last shot land before the asserts.
        Host.RunFor(0.3f);
    }

    public static GameObject Cel(string name, string tag, float z)
    {
        GameObject c = Scena.Obiekt(name, null, tag);
        // y 1.5 matches the muzzle height, so a shot along +z meets the box at distance z.
        c.transform.position = new Vector3(0, 1.5f, z);
        c.AddComponent<BoxCollider>();
        return c;
    }
}

public class WalkaTests
{
    [Fact]
    public void J7_PistoletWydajeAmunicjeTrafiaPrzeciwnikaIPrzeladowuje()
    {
        strzelajZbroni s = Walka.Strzelec(out instalujDane d);
        przeciwnikCtrl w = Walka.Wrog(Scena.Obiekt("zombie"), "pistolet", 1f);
        w.transform.position = new Vector3(0, 1.1f, 10);
        Host.Frames(3);
        PlayerPrefs.SetInt("ammoPistolet_m", 2);
        d.ustawBron("pistolet");

        s.strzelaj();
        Host.RunFor(0.5f);
        // After one shot the label reads the _m count over the reserve, 1/80, and the enemy has
        // lost 10 of its 100.
        Assert.Equal("1/80", d.ammoCount.text);
        Assert.Equal(90, w.mojeZdrowie);
        Host.RunFor(2.5f);
        // The second shot empties the magazine, the third tick reloads 20 from the reserve and stops.
        Assert.Equal("20/60", d.ammoCount.text);
        Assert.Equal(60, PlayerPrefs.GetInt("ammoPistolet_k"));
        Assert.Equal(80, w.mojeZdrowie);
        s.przestanStrzelac();
        Host.RunFor(0.3f);

        Walka.Strzal(s);
        // One more shot leaves 19 in the magazine and the enemy at 70.
        Assert.Equal("19/60", d.ammoCount.text);
        Assert.Equal(70, w.mojeZdrowie);
        // A reserve under a full magazine reloads only what it holds.
        PlayerPrefs.SetInt("ammoPistolet_m", 0);
        PlayerPrefs.SetInt("ammoPistolet_k", 5);
        Walka.Strzal(s);
        Assert.Equal("5/0", d.ammoCount.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J7_TrafienieTrafiaDoKontroleraWedlugTaguIWarstwy()
    {
        strzelajZbroni s = Walka.Strzelec(out instalujDane d);
        Scena.Zasob("szescianyDoZebrania", "item_kamien_klocek");
        // The targets lie on the line of fire at z 3 and 4. Only one is active at a time, and each
        // earlier one is destroyed, so every shot reaches a single handler.
        GameObject skala = Walka.Cel("skala", null, 4);
        skala.layer = 14;
        skala.AddComponent<skalaCtrl>();
        GameObject kwiatek = Walka.Cel("kwiatek", "kwiatek", 4);
        kwiatek.SetActive(false);
        Transform platek = Scena.Obiekt("platek", kwiatek.transform).transform;
        platek.localPosition = new Vector3(0.2f, 0.5f, 0);
        GameObject drzewo = Walka.Cel("drzewo", "roslina_div", 4);
        drzewo.SetActive(false);
        var div = drzewo.AddComponent<roslinaDiv>();
        drzewo.AddComponent<Animator>();
        div.aSource = drzewo.AddComponent<AudioSource>();
        div.clips = new AudioClip[2];
        GameObject ryba = Scena.Obiekt("ryba");
        ryba.transform.position = new Vector3(0, 1.5f, 3);
        Walka.Cel("cialo", null, 3).transform.SetParent(ryba.transform, true);
        ryba.transform.GetChild(0).gameObject.AddComponent<MeshRenderer>();
        ryba.AddComponent<SphereCollider>().isTrigger = true;
        ryba.GetComponent<SphereCollider>().radius = 4;
        ryba.AddComponent<AudioSource>();
        var fish = ryba.AddComponent<fishCtrl>();
        ryba.SetActive(false);
        Host.Frames(3);
        d.ustawBron("pistolet");

        Walka.Strzal(s);
        // The rock is matched by layer 14, and a stone is spawned.
        Assert.Contains(Host.SceneObjects(), o => o.name == "item_kamien_klocek(Clone)");
        Object.Destroy(skala);
        kwiatek.SetActive(true);
        Host.Frames(2);
        Walka.Strzal(s);
        // The flower is matched by its tag: the petal turns to 90 degrees on x and drops to local
        // y 0.1.
        Assert.Equal(90f, platek.eulerAngles.x, 2);
        Assert.Equal(0.1f, platek.localPosition.y, 4);
        Object.Destroy(kwiatek);
        drzewo.SetActive(true);
        Host.Frames(2);
        Walka.Strzal(s, 0.6f);
        // The tree is matched by roslina_div; held for 0.6 s, the pistol takes 5 of its 100.
        Assert.Equal(95, div.hpOfDiv);
        Object.Destroy(drzewo);
        ryba.SetActive(true);
        Host.Frames(2);
        // The axe reaches 5 units and takes 17; the fish's body is tagged "enemy" and its controller is on the parent.
        d.ustawBron("topor");
        Walka.Strzal(s);
        Assert.Equal(83, fish.hp);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData("noz", "ammoNoz_m", 0)]
    [InlineData("granat", "ammoGranat_m", 1)]
    [InlineData("koktajl", "2,2,2,1,0,0_count", 3)]
    [InlineData("trucizna", "0,0,0,0_count", 3)]
    [InlineData("c4", "ammoC4_m", 4)]
    [InlineData("bazooka", "ammoBazooka_m", 5)]
    public void J8_RzutTworzyObiektZSilaIWydajeSwojLicznik(string bron, string klucz, int nr)
    {
        strzelajZbroni s = Walka.Strzelec(out instalujDane d);
        Host.Frames(3);
        // The weapon's counter starts at 3; one throw leaves 2, and the label shows it as a bare
        // number.
        PlayerPrefs.SetInt(klucz, 3);
        d.ustawBron(bron);

        s.strzelaj();
        Host.RunFor(0.6f);
        // Exactly one clone of the weapon's throwable exists, flying forward faster than 5 units
        // per second.
        GameObject rzucony = Assert.Single(Host.SceneObjects(), o => o.name == "rzut" + nr + "(Clone)");
        Assert.True(rzucony.GetComponent<Rigidbody>().velocity.z > 5f);
        Assert.Equal(2, PlayerPrefs.GetInt(klucz));
        Assert.Equal("2", d.ammoCount.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J8_BezKamieniPokazujeKomunikatINicNieRzuca()
    {
        strzelajZbroni s = Walka.Strzelec(out instalujDane d);
        Host.Frames(3);
        PlayerPrefs.SetInt("ammoNoz_m", 0);
        d.ustawBron("noz");

        Walka.Strzal(s, 0.5f);
        // The message goes to info and is cleared again within 2 s.
        Assert.Equal("你需要更多的石头来投掷", mainCharacterCtrl.getInstance.info.text);
        Assert.DoesNotContain(Host.SceneObjects(), o => o.name.StartsWith("rzut"));
        Assert.Empty(Host.Errors);
        Host.RunFor(2f);
        Assert.Equal("", mainCharacterCtrl.getInstance.info.text);
    }

    [Fact]
    public void J8_PustyGranatNicNieRzucaIKonczyStrzal()
    {
        strzelajZbroni s = Walka.Strzelec(out instalujDane d);
        Host.Frames(3);
        PlayerPrefs.SetInt("ammoGranat_m", 0);
        d.ustawBron("granat");

        s.strzelaj();
        Host.RunFor(0.6f);
        Assert.Empty(Host.Errors);
        // An empty throw ends the attack state rather than leaving it set.
        Assert.False(d.animatorGlownejPostaci.GetBool("attack"));
        Assert.DoesNotContain(Host.SceneObjects(), o => o.name.StartsWith("rzut"));
        // Once the throw animation has ended, the next throw goes.
        Host.RunFor(0.2f);
        d.animatorGlownejPostaci.Play("idle");
        PlayerPrefs.SetInt("ammoGranat_m", 1);
        Host.RunFor(0.2f);
        s.strzelaj();
        Host.RunFor(0.6f);
        Assert.Single(Host.SceneObjects(), o => o.name == "rzut1(Clone)");
    }

    [Fact]
    public void J8_RzuconyGranatRaniPrzeciwnika()
    {
        strzelajZbroni s = Walka.Strzelec(out instalujDane d);
        przeciwnikCtrl w = Walka.Wrog(Scena.Obiekt("zombie"), "pistolet", 1f);
        w.transform.position = new Vector3(0, 1.1f, 5);
        // 250 lets the enemy survive: the grenade does 100, leaving 150, and the thrown object is
        // gone afterward.
        w.mojeZdrowie = 250;
        Host.Frames(3);
        d.ustawBron("granat");

        Walka.Strzal(s, 0.5f);
        Host.RunFor(0.5f);
        Assert.Equal(150, w.mojeZdrowie);
        Assert.DoesNotContain(Host.SceneObjects(), o => o.name.StartsWith("rzut"));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData("pistolet", 5f)]
    [InlineData("mieczSzeroki", 3f)]
    [InlineData("granat", 5f)]
    [InlineData("czolg", 5f)]
    public void J9_WrogWZasieguAtakujeGracza(string bron, float odleglosc)
    {
        Walka.Strzelec(out instalujDane d);
        przeciwnikCtrl w = Walka.Wrog(Scena.Obiekt("wrog"), bron);
        w.transform.position = new Vector3(0, 1.1f, odleglosc);
        // A yaw of 180 turns the enemy toward the player at the origin.
        w.transform.rotation = Quaternion.Euler(0, 180, 0);
        if (bron == "czolg") w.kimJestem = przeciwnikCtrl.rodzajPrzeciwnika.CzolgiemLubHelikopterem;
        else if (bron == "mieczSzeroki") w.mojaBron = przeciwnikCtrl.bronPrzecwinika.MieczSzeroki;
        else if (bron == "granat") w.mojeZachownie = przeciwnikCtrl.zachowniePrzeciwnika.StojeIRzucamPrzedmiotami;

        Host.RunFor(3f);
        // Guns fire every 0.767 s, melee strikes and throws every 0.967 s, machines after 2 s; 3 to 9 HP a hit.
        int strata = 500 - globalData.dane.hpWartosc;
        // For example, a gun at 0.767 s lands at most 4 hits in 3 s, so at most 4 x 9 = 36. A
        // machine's single hit of 3 is the least.
        Assert.InRange(strata, 3, 36);
        Assert.Equal(globalData.dane.hpWartosc + " 生命", d.hp.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J9_ZabityWrogDajeDoswiadczenieZabicieIPunktIZwalniaLiczniki()
    {
        strzelajZbroni s = Walka.Strzelec(out instalujDane d);
        d.gameObject.AddComponent<poziomy>();
        // One zombie at z 3 with 15 health.
        spawnPoint sp = Walka.Spawn(3, 1, 15);
        Host.RunFor(1.5f);
        Assert.Equal(1, globalData.dane.aktualnaIloscZombie);
        przeciwnikCtrl w = Object.FindObjectOfType<przeciwnikCtrl>();
        d.ustawBron("topor");

        Walka.Strzal(s);
        // Right after release, the axe's damage has not landed yet.
        Assert.Equal(15, w.mojeZdrowie);
        Host.RunFor(0.6f);
        // The axe's 50 lands 0.6 s after the strike: the enemy dies, counts, and is removed 0.2 s later.
        Assert.False(w);
        Assert.InRange(PlayerPrefs.GetInt("exp"), 5, 14);
        Assert.Equal(PlayerPrefs.GetInt("exp"), PlayerPrefs.GetInt("expGained"));
        Assert.Equal(1, PlayerPrefs.GetInt("killedEnemies"));
        // The kill adds a level point, and both the global zombie count and the spawn point's own
        // count drop back to 0.
        Assert.Equal(1, globalData.dane.liczbaPunktow);
        Assert.Equal(0, globalData.dane.aktualnaIloscZombie);
        Assert.Equal(0, sp.aktualnaIloscJednostek);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J10_PoziomWybieraRodzajIDodajeJednostkiDoLimitow()
    {
        Scena.Nowa();
        // No player here; only spawning runs.
        instalujDane d = Scena.Poziom();
        d.maxIloscCzolgow = 4;
        var lvl = Scena.Dodaj<lvlBasedScript>("spawny");
        lvl.lvlBased = true;
        lvl.enemiesOnLevels = new[] { lvlBasedScript.enemies.MC_Skins, lvlBasedScript.enemies.Czolgi };
        var sp = new spawnPoint[2];
        GameObject czolg = Walka.Wrog(Host.Prefab("czolg"), "czolg", 1f).gameObject;
        czolg.GetComponent<przeciwnikCtrl>().kimJestem = przeciwnikCtrl.rodzajPrzeciwnika.CzolgiemLubHelikopterem;
        for (int i = 0; i < 2; i++)
        {
            // The spawn points are children of the lvlBasedScript object, and index 5 of each
            // holds the tank.
            sp[i] = Scena.Dodaj<spawnPoint>("spawn" + i, lvl.transform);
            sp[i].jednostki = new GameObject[13];
            sp[i].jednostki[5] = czolg;
        }

        Host.RunFor(10f, 0.05f);
        // First run: lvl 1 picks tanks and adds 5 units, 3 and 2; the global limit of 4 stops the first at 2.
        Assert.Equal(spawnPoint.rodzajJednostki.czolg, sp[1].wyborJednostki);
        Assert.Equal(new[] { 3, 2 }, new[] { sp[0].maxIloscJednostek, sp[1].maxIloscJednostek });
        Assert.Equal(new[] { 2, 2 }, new[] { sp[0].aktualnaIloscJednostek, sp[1].aktualnaIloscJednostek });
        Assert.Equal(4, globalData.dane.aktualnaIloscCzolgow);
        // Four tank clones exist, matching the limit, and the first enemy found belongs to sp[0].
        Assert.Equal(4, System.Linq.Enumerable.Count(Host.SceneObjects(), o => o.name == "czolg(Clone)"));
        Assert.Same(sp[0], Object.FindObjectOfType<przeciwnikCtrl>().sp);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J11_OstatniPunktKonczyPoziom()
    {
        strzelajZbroni s = Walka.Strzelec(out instalujDane d);
        // Two points end the level.
        d.liczbaPkt = 2;
        d.gameObject.AddComponent<poziomy>();
        // Up to 2 zombies at z 5 with 5 health each, below the pistol's 10 per hit.
        Walka.Spawn(5, 2, 5);
        Host.RunFor(1.2f);
        d.ustawBron("pistolet");

        Walka.Strzal(s);
        // The first kill gives one point and sets lvl to 1.
        Assert.Equal(1, globalData.dane.liczbaPunktow);
        Assert.Equal(1, PlayerPrefs.GetInt("lvl"));
        Host.RunFor(2.5f);
        Walka.Strzal(s);
        Assert.Equal(2, PlayerPrefs.GetInt("lvl"));
        // The second point ends the level: lvl becomes 2, the koniecGry animator enters
        // sciemniaObraz, and 2 s later scene "0" is loaded.
        Assert.True(d.koniecGry.GetCurrentAnimatorStateInfo(0).IsName("sciemniaObraz"));
        Host.RunFor(2f);
        Assert.Equal(new[] { "0" }, SceneManager.Loaded);
        Assert.Empty(Host.Errors);
    }
}

// J12-J17: creatures, trees and rocks, from Unity's Start and triggers and from the player's strikes
// (strzelajZbroni.strzelaj held down like the fire button, then przestanStrzelac).
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builders for the creature tests. Bij reaches the level through globalData.dane.gameCtrl, so
/// Swiat runs first in every test here.
/// </summary>
static class Stwory
{
    /// <summary>The level with the player at the origin facing +z, a main camera and the level panel.</summary>
    public static mainCharacterCtrl Swiat()
    {
        // The player at y 1.1 stands on the floor, whose top is at 0.
        Scena.Nowa();
        Scena.Podloga();
        mainCharacterCtrl g = Scena.Gracz(new Vector3(0, 1.1f, 0));
        g.info = Scena.Dodaj<Text>("info");
        Scena.Poziom(g);
        // Tagged MainCamera, so any Camera.main lookup resolves to this camera.
        Scena.Obiekt("kamera", null, "MainCamera").AddComponent<Camera>().transform.position = new Vector3(0, 5, -10);
        Transform panel = Scena.Obiekt("lvlExpCoins").transform;
        // The three Text children exist before lvlExpCoins is added. The asserts read the level
        // line from child 0 and the exp line from child 1.
        for (int i = 0; i < 3; i++) Scena.Dodaj<Text>("t" + i, panel);
        panel.gameObject.AddComponent<lvlExpCoins>();
        return g;
    }

    /// <summary>The player's weapon script, firing from chest height straight ahead.</summary>
    public static strzelajZbroni Bron(mainCharacterCtrl g)
    {
        var s = g.gameObject.AddComponent<strzelajZbroni>();
        s.pktWystrzalu = Scena.Obiekt("pktWystrzalu", g.transform).transform;
        // For the player at y 1.1, this local offset puts the firing point at world (0, 1.6, 0).
        s.pktWystrzalu.localPosition = new Vector3(0, 0.5f, 0);
        return s;
    }

    /// <summary>Picks the weapon and presses the fire button; Pusc releases it.</summary>
    public static void Bij(strzelajZbroni s, string bron)
    {
        // The weapon is chosen before the button goes down; the two frames then let the first
        // strike begin.
        globalData.dane.gameCtrl.ustawBron(bron);
        s.strzelaj();
        Host.Frames(2);
    }
    public static void Pusc(strzelajZbroni s)
    {
        s.przestanStrzelac();
        // The 0.2 s after release lets the stop take effect before the next assert.
        Host.RunFor(0.2f);
    }

    /// <summary>Runs frames until the condition holds (at most the given seconds).</summary>
    public static void Czekaj(System.Func<bool> warunek, float max = 10f)
    {
        // t grows by 0.02 per frame, so the default max of 10 allows at most 500 frames. The final
        // assert fails the test if the condition never held.
        for (float t = 0; t < max && !warunek(); t += 0.02f) Host.Frame();
        Assert.True(warunek());
    }

    public static GameObject Kula(string name, Vector3 pos, float r, string tag = null)
    {
        GameObject o = Scena.Obiekt(name, null, tag);
        o.transform.position = pos;
        var c = o.AddComponent<SphereCollider>();
        c.radius = r;
        c.isTrigger = true;
        return o;
    }

    /// <summary>A dinosaur: trigger of its range, agent, and child 0 the model with its health bar.</summary>
    public static enemyCtrlSingle Dino(Vector3 pos, enemyCtrlSingle.zachowanie z)
    {
        // The root's 10-unit trigger sphere is the dino's range.
        GameObject d = Kula("dino", pos, 10f);
        // Child 0 is the model: its renderer, tag and active state are reached through
        // GetChild(0), so it must be the first child.
        GameObject model = Scena.Obiekt("postac1", d.transform, "enemy");
        model.AddComponent<Animator>();
        model.AddComponent<AudioSource>();
        model.AddComponent<SkinnedMeshRenderer>();
        model.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1.5f);
        Scena.Obiekt("pasek", Scena.Obiekt("pasekTlo", model.transform).transform);
        // stoppingDistance 2 keeps the agent that far short of the point it is chasing.
        d.AddComponent<NavMeshAgent>().stoppingDistance = 2f;
        var e = d.AddComponent<enemyCtrlSingle>();
        e.mojeZachowanie = z;
        return e;
    }
}

public class StworzeniaTests
{
    [Fact]
    public void J12_DinozaurSkladaGniazdoGoniGryzieMigaGinieIOdradzaSie()
    {
        mainCharacterCtrl g = Stwory.Swiat();
        strzelajZbroni s = Stwory.Bron(g);
        // The nest prefab has an inactive child 0 and a radius 3 trigger. It is registered as
        // "gniazdo", and a clone of it appears at the dino's start.
        GameObject gniazdo = Host.Prefab("gniazdo");
        Scena.Obiekt("jajo", gniazdo.transform).SetActive(false);
        gniazdo.AddComponent<SphereCollider>().isTrigger = true;
        gniazdo.GetComponent<SphereCollider>().radius = 3f;
        gniazdo.AddComponent<gniazdoCtrl>();
        Assets.Register("gniazdo", gniazdo);
        // meat is dropped when the dino dies; g.enemy[0] is cloned in the dino's place much later.
        g.meat = Host.Prefab("mieso");
        g.enemy = new[] { Host.Prefab("dinoNastepny") };
        enemyCtrlSingle dino = Stwory.Dino(new Vector3(0, 1.1f, 20f), enemyCtrlSingle.zachowanie.agresywny);
        // A yaw of 180 turns the dino toward -z, facing the player.
        dino.transform.eulerAngles = new Vector3(0, 180, 0);

        Host.Frames(2);
        // Two frames in, the nest clone sits exactly at the dino's start, with its child hidden.
        GameObject lezy = GameObject.Find("gniazdo(Clone)");
        Assert.Equal(new Vector3(0, 1.1f, 20f), lezy.transform.position);
        Assert.False(lezy.transform.GetChild(0).gameObject.activeSelf);

        Host.RunFor(1f);
        // One second later the dino has moved toward the player but has not yet hurt him.
        Assert.InRange(dino.transform.position.z, 10.5f, 19f);
        Assert.Equal(500, globalData.dane.hpWartosc);
        Host.RunFor(6f);
        // Six seconds later the player has lost between 3 and 100 HP, and the hp label starts with
        // the current value.
        Assert.InRange(globalData.dane.hpWartosc, 400, 497);
        Assert.Equal(globalData.dane.hpWartosc + " 生命", globalData.dane.hp.text);

        Material m = dino.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material;
        // The axe takes 17 of the dino's 100, leaving 83. The model flashes: the material's green
        // channel drops below 1 and the shader becomes Legacy Shaders/Diffuse, back to
        // Mobile/Diffuse within 0.5 s.
        Stwory.Bij(s, "topor");
        Assert.Equal(83, dino.hp);
        Assert.True(m.color.g < 1f);
        Assert.Equal("Legacy Shaders/Diffuse", m.shader.name);
        Host.RunFor(0.5f);
        Assert.Equal("Mobile/Diffuse", m.shader.name);

        Stwory.Czekaj(() => dino.hp <= 0, 5f);
        Stwory.Pusc(s);
        // Death drops the meat one unit above the dino and resets the model's tag to Untagged.
        Assert.Equal(dino.transform.position + Vector3.up, GameObject.Find("mieso(Clone)").transform.position);
        Assert.Equal("Untagged", dino.transform.GetChild(0).tag);
        // One kill adds one killedEnemies, one goldenEgg and 5 to 14 exp; lvlExpCoins child 1
        // shows that exp over 100.
        Assert.Equal(1, PlayerPrefs.GetInt("killedEnemies"));
        Assert.Equal(1, PlayerPrefs.GetInt("goldenEgg"));
        Assert.InRange(PlayerPrefs.GetInt("exp"), 5, 14);
        Assert.Equal("经验：" + PlayerPrefs.GetInt("exp") + "/100", lvlExpCoins.getInstance.transform.GetChild(1).GetComponent<Text>().text);
        Host.RunFor(2f);
        Assert.False(dino.transform.GetChild(0).gameObject.activeSelf);
        // Walking forward for 3.8 s brings the player inside the nest's radius 3 trigger, which
        // shows the egg. Two more seconds carry him past the nest and hide it again.
        HostInput.SetAxis("Vertical", 1f);
        Host.RunFor(3.8f);
        Assert.True(lezy.transform.GetChild(0).gameObject.activeSelf);
        Host.RunFor(2f);
        HostInput.SetAxis("Vertical", 0f);
        Assert.False(lezy.transform.GetChild(0).gameObject.activeSelf);
        // Counted from the release, the dead dino still exists 121.8 s later and is gone 0.4 s
        // after that. A clone of g.enemy[0] then stands at the dino's start, (0, 1.1, 20).
        Host.RunFor(113.8f, 0.1f);
        Assert.True(dino);
        Host.RunFor(0.4f);
        Assert.False(dino);
        Assert.Equal(new Vector3(0, 1.1f, 20f), GameObject.Find("dinoNastepny(Clone)").transform.position);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J12_SmiercDinozauraCoPiatyRazZloteJajoAPrzy100ExpPoziom()
    {
        mainCharacterCtrl g = Stwory.Swiat();
        // With goldenEgg at 4 this kill is the fifth, and exp at 100 already fills the bar at
        // level 2.
        PlayerPrefs.SetInt("goldenEgg", 4);
        PlayerPrefs.SetInt("exp", 100);
        PlayerPrefs.SetInt("lvlOfPlayer", 2);
        Scena.Zasob("owoce", "item_pokemon_klocek");
        Assets.Register("goldenEgg", Host.Prefab("goldenEgg"));
        g.meat = Host.Prefab("mieso");
        // The dino is neutral and 70 units from the player, so only the direct hit below acts on
        // it.
        enemyCtrlSingle dino = Stwory.Dino(new Vector3(50, 1f, 50), enemyCtrlSingle.zachowanie.neutralny);
        Host.Frames(2);

        // 100 damage kills it at once. The fifth egg puts a goldenEgg clone under UIGry and resets
        // the counter to 0, and the owoce/item_pokemon_klocek item is spawned.
        dino.atakowany(100);
        Assert.Same(g.UIGry.transform, GameObject.Find("goldenEgg(Clone)").transform.parent);
        Assert.NotNull(GameObject.Find("item_pokemon_klocek(Clone)"));
        Assert.Equal(0, PlayerPrefs.GetInt("goldenEgg"));
        // The gain goes to expGained. Exp then restarts at 0 instead of carrying the 105 to 114,
        // and the level goes from 2 to 3.
        Assert.InRange(PlayerPrefs.GetInt("expGained"), 5, 14);
        Assert.Equal(0, PlayerPrefs.GetInt("exp"));
        Assert.Equal("等级：3", lvlExpCoins.getInstance.transform.GetChild(0).GetComponent<Text>().text);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void J12_DinozaurGryzieRodzineChybaZeSpi(bool spi)
    {
        Stwory.Swiat();
        Transform paski = Scena.Obiekt("paski").transform;
        // Eight bars, each with an Animator, an Image and a Text, built before eatingAndDrinking
        // is added.
        for (int i = 0; i < 8; i++)
        {
            Transform p = Scena.Obiekt("pasek" + i, paski).transform;
            p.gameObject.AddComponent<Animator>();
            Scena.Dodaj<Image>("img", p);
            Scena.Dodaj<Text>("txt", p);
        }
        paski.gameObject.AddComponent<eatingAndDrinking>();
        GameObject t = Scena.Obiekt("triceratops", null, "family");
        // Five units from the dino at (50, 1, 50), which is inside its 10-unit range.
        t.transform.position = new Vector3(50, 1f, 45);
        Scena.Dodaj<Animator>("model", t.transform);
        Scena.Obiekt("glodny", t.transform).SetActive(false);
        t.AddComponent<BoxCollider>();
        // The kinematic Rigidbody lets its collider register in the dino's trigger without
        // falling; an agent speed of 0 keeps it in place.
        t.AddComponent<Rigidbody>().isKinematic = true;
        t.AddComponent<NavMeshAgent>().speed = 0f;
        var rodzina = t.AddComponent<triceratopsFamilyCtrl>();
        rodzina.myHpImg = Scena.Dodaj<Image>("hpRodziny");
        rodzina.sleeping = spi;
        Stwory.Dino(new Vector3(50, 1f, 50), enemyCtrlSingle.zachowanie.agresywny);

        Host.RunFor(3f);
        // Within 3 s the dino bites the awake triceratops but not the sleeping one. The hp image's
        // x scale tracks hp / 100, e.g. 0.9 at hp 90, and only the awake case sets the fixed
        // message in info.
        Assert.Equal(spi, rodzina.hp == 100);
        Assert.Equal(rodzina.hp / 100f, rodzina.myHpImg.transform.localScale.x);
        Assert.Equal(spi ? "" : "宝宝正在被攻击！", mainCharacterCtrl.getInstance.info.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J12_DrugiCelWZasieguNieDublujeGonitwy()
    {
        Stwory.Swiat();
        // At z 6 the player is inside the agresywny dino's range, so the dino is already chasing
        // him when the triceratops appears.
        enemyCtrlSingle dino = Stwory.Dino(new Vector3(0, 1f, 6f), enemyCtrlSingle.zachowanie.agresywny);
        Host.RunFor(1f);
        GameObject t = Scena.Obiekt("triceratops", null, "family");
        // The triceratops appears 3 units to the side of the dino, inside the same range.
        t.transform.position = dino.transform.position + Vector3.right * 3f;
        t.AddComponent<BoxCollider>();
        t.AddComponent<Rigidbody>().isKinematic = true;
        var r = t.AddComponent<triceratopsFamilyCtrl>();
        r.anim = t.AddComponent<Animator>();
        r.myHpImg = Scena.Dodaj<Image>("hp");
        Host.RunFor(5f);
        // One chase bites at most every 0.5 s; a second one left running doubles the bites.
        Assert.InRange(r.hp, 90, 99);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(enemyCtrlSingle.zachowanie.bardzoAgresywny)]
    [InlineData(enemyCtrlSingle.zachowanie.neutralny)]
    [InlineData(enemyCtrlSingle.zachowanie.pasywny)]
    [InlineData(enemyCtrlSingle.zachowanie.tchorzliwy)]
    public void J12_ZachowanieDinozauraPrzedIPoUderzeniu(enemyCtrlSingle.zachowanie z)
    {
        Stwory.Swiat();
        // At z 15 the dino is 15 units from the player, outside its 10-unit range.
        var start = new Vector3(0, 1f, 15f);
        enemyCtrlSingle dino = Stwory.Dino(start, z);
        Host.RunFor(1f);
        // Before any hit, only bardzoAgresywny moves toward the player within the first second.
        Assert.Equal(z == enemyCtrlSingle.zachowanie.bardzoAgresywny, dino.transform.position.z < 14f);
        // After the hit, bardzoAgresywny and neutralny chase and bite. pasywny stays exactly at
        // its start, and tchorzliwy moves but never bites.
        dino.atakowany(10);
        Host.RunFor(5f);
        bool sciga = z == enemyCtrlSingle.zachowanie.bardzoAgresywny || z == enemyCtrlSingle.zachowanie.neutralny;
        Assert.Equal(sciga, globalData.dane.hpWartosc < 500);
        Assert.Equal(z == enemyCtrlSingle.zachowanie.pasywny, dino.transform.position == start);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void J13_JaskiniowiecGoniStrzelaZLukuLubRzucaIGinieW2s(bool luk)
    {
        mainCharacterCtrl g = Stwory.Swiat();
        strzelajZbroni s = Stwory.Bron(g);
        GameObject j = Scena.Obiekt("jaskiniowiec");
        j.transform.position = new Vector3(0, 1f, 20f);
        GameObject model = Scena.Obiekt("model", j.transform);
        // The animator's object carries the enemy tag and the collider; jp reaches the rest of the
        // body through anim, smr and hand.
        Animator szkielet = Scena.Dodaj<Animator>("szkielet", model.transform);
        szkielet.tag = "enemy";
        szkielet.gameObject.AddComponent<BoxCollider>();
        Transform reka = Scena.Obiekt("reka", model.transform).transform;
        // kamien in the hand is the object that gets cloned as the thrown or shot stone.
        Scena.Obiekt("kamien", reka);
        var rb = model.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        // The body is kinematic and gravity-free while alive; the rigidbody turning non-kinematic
        // is used below as the sign of death.
        rb.useGravity = false;
        j.AddComponent<NavMeshAgent>();
        var jp = j.AddComponent<jaskiniowiecPterodaktyl>();
        jp.anim = szkielet;
        jp.smr = model.AddComponent<SkinnedMeshRenderer>();
        jp.hand = reka;
        jp.bow = luk;

        Host.Frames(2);
        // Two frames in, the animator runs at speed 1 with a bow and is held at 0 without one.
        Assert.Equal(luk ? 1f : 0f, szkielet.speed);
        Stwory.Czekaj(() => globalData.dane.hpWartosc < 500);
        // The first hit costs 3 to 5 HP. It lands once he stands 4.9 to 5 units from the player,
        // in the bow or flying state at speed 1.
        Assert.InRange(globalData.dane.hpWartosc, 495, 497);
        Assert.InRange(Vector3.Distance(j.transform.position, g.transform.position), 4.9f, 5f);
        Assert.True(szkielet.GetCurrentAnimatorStateInfo(0).IsName(luk ? "bow" : "flying"));
        Assert.Equal(1f, szkielet.speed);
        // One frame after launch, the kamien clone flies along -z faster than 10 units per second,
        // and it is removed within 4.1 s.
        GameObject pocisk = GameObject.Find("kamien(Clone)");
        Host.Frame();
        Assert.True(pocisk.GetComponent<Rigidbody>().velocity.z < -10f);
        Host.RunFor(4.1f);
        Assert.False(pocisk);

        Stwory.Bij(s, "topor");
        Stwory.Czekaj(() => !rb.isKinematic, 6f);
        Stwory.Pusc(s);
        jp.deductHp(10); // a hit while dying
        // The die state survives the extra hit.
        Assert.True(szkielet.GetCurrentAnimatorStateInfo(0).IsName("die"));
        // Counted from the release, the body still exists at 1.8 s and is gone by 2.1 s.
        Host.RunFor(1.6f);
        Assert.True(j);
        Host.RunFor(0.3f);
        Assert.False(j);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J14_OwadPokazujeSieWTriggerzePatrolujeAtakujeUderzonyIGinie()
    {
        mainCharacterCtrl g = Stwory.Swiat();
        strzelajZbroni s = Stwory.Bron(g);
        // The radius 6 trigger at z 4.5 already contains the player, so the hidden model is shown
        // at start.
        GameObject o = Stwory.Kula("owad", new Vector3(0, 1f, 4.5f), 6f);
        GameObject model = Scena.Obiekt("wazka", o.transform, "wazka");
        Scena.Obiekt("skrzydla", model.transform);
        var smr = Scena.Dodaj<SkinnedMeshRenderer>("cialo", model.transform);
        model.AddComponent<Animator>();
        model.AddComponent<AudioSource>();
        model.AddComponent<BoxCollider>();
        model.SetActive(false);
        o.AddComponent<NavMeshAgent>();
        o.AddComponent<owadCtrl>();

        // Three frames show the model, and it has already moved past z 4.5.
        Host.Frames(3);
        Assert.True(model.activeSelf);
        Assert.True(o.transform.position.z > 4.5f);
        // One axe strike flashes the body with Legacy Shaders/Diffuse. The insect then turns on
        // the player and hits him within 2 s, in its attack state.
        Stwory.Bij(s, "topor");
        Assert.Equal("Legacy Shaders/Diffuse", smr.material.shader.name);
        Stwory.Czekaj(() => globalData.dane.hpWartosc < 500, 2f);
        Assert.True(model.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("attack"));
        // A Rigidbody appearing on the model marks its death.
        Stwory.Czekaj(() => model.GetComponent<Rigidbody>() != null, 6f);
        Stwory.Pusc(s);
        o.GetComponent<owadCtrl>().deductHp(10); // a hit while dying
        Assert.True(model.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("die"));
        // The timing matches the caveman: the insect is still there 1.8 s after release and gone
        // by 2.1 s.
        Host.RunFor(1.6f);
        Assert.True(o);
        Host.RunFor(0.3f);
        Assert.False(o);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void J14_LatajacyLataWTriggerzeAGoniacyAtakujeOdStartu(bool goniacy)
    {
        Stwory.Swiat();
        // A radius of 50 covers the player, so both kinds are triggered.
        GameObject o = Stwory.Kula("owad", new Vector3(0, 1f, 8f), 50f);
        GameObject model = Scena.Obiekt("wazka", o.transform, "wazka");
        Scena.Obiekt("skrzydla", model.transform);
        Scena.Dodaj<SkinnedMeshRenderer>("cialo", model.transform);
        model.AddComponent<Animator>();
        model.AddComponent<AudioSource>();
        model.SetActive(goniacy);
        if (goniacy) o.AddComponent<NavMeshAgent>();
        // jaskiniowiec true makes this the chaser. Only the chaser gets an agent, and only its
        // model starts shown.
        o.AddComponent<owadCtrl>().jaskiniowiec = goniacy;

        Host.RunFor(3f);
        Assert.True(model.activeSelf);
        // After 3 s the chaser has switched its trigger off and hurt the player. The flyer keeps
        // its trigger and sets x to cos(t / 2) * 20 for level time t, e.g. about 1.41 at t = 3.
        Assert.Equal(!goniacy, o.GetComponent<SphereCollider>().enabled);
        Assert.Equal(goniacy, globalData.dane.hpWartosc < 500);
        if (!goniacy) Assert.Equal(Mathf.Cos(Time.timeSinceLevelLoad / 2f) * 20f, o.transform.position.x, 3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J15_RybaPojawiaSiePlywaObrywaIGinieWRybeDoZebrania()
    {
        mainCharacterCtrl g = Stwory.Swiat();
        // The radius 15 trigger sits at z 20, 20 units from the player at the origin, so the fish
        // stays hidden.
        GameObject r = Stwory.Kula("ryba", new Vector3(0, 1f, 20f), 15f);
        r.AddComponent<AudioSource>();
        GameObject fish = Scena.Obiekt("fish", r.transform);
        var mr = fish.AddComponent<MeshRenderer>();
        BoxCollider bc = fish.AddComponent<BoxCollider>();
        var ryba = r.AddComponent<fishCtrl>();

        Host.Frames(3);
        Assert.False(fish.activeSelf);
        // Walking forward enters the radius within 2 s and shows the fish.
        HostInput.SetAxis("Vertical", 1f);
        Stwory.Czekaj(() => fish.activeSelf, 2f);
        HostInput.SetAxis("Vertical", 0f);
        // Once shown, its body is tagged enemy and solid, and within 1 s it swims away from its
        // start.
        Assert.Equal("enemy", fish.tag);
        Assert.False(bc.isTrigger);
        Host.RunFor(1f);
        Assert.NotEqual(new Vector3(0, 1f, 20f), r.transform.position);

        // A hit of 60 on its 100 leaves 40, with the shader flash.
        ryba.atakowany(60);
        Assert.Equal(40, ryba.hp);
        Assert.Equal("Legacy Shaders/Diffuse", mr.material.shader.name);
        // A second 60 kills it. It stops where it is, and its body becomes a pickup: tagged
        // fish_klocek, a trigger, and given zbierzItem.
        ryba.atakowany(60);
        Vector3 tu = r.transform.position;
        Host.RunFor(1f);
        Assert.Equal(tu, r.transform.position);
        Assert.Equal("fish_klocek", fish.tag);
        Assert.True(bc.isTrigger);
        Assert.NotNull(fish.GetComponent<zbierzItem>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J16_SadzonkaRosnieDrzewoPadaWOwoceIOdrasta()
    {
        mainCharacterCtrl g = Stwory.Swiat();
        strzelajZbroni s = Stwory.Bron(g);
        GameObject mlode = Host.Prefab("mlodeDrzewo");
        mlode.transform.localScale = new Vector3(2, 2, 2);
        // The sapling's trees holds the young-tree prefab at scale 2, the size the clone later
        // reaches.
        Scena.Dodaj<roslinaCtrl>("sadzonka").trees = new[] { mlode };
        GameObject owoc = Host.Prefab("owoc");
        owoc.AddComponent<Rigidbody>();
        var zestaw = Scena.Dodaj<itemsToCreate>("drzewa");
        // zestaw holds what the tree is replaced with after it falls.
        zestaw.trees = new[] { Host.Prefab("drzewoNowe") };
        Transform las = Scena.Obiekt("las").transform;
        GameObject drzewo = Scena.Obiekt("DRZEWO", las);
        // The trunk is tagged roslina_div and sits at (0, 1, 3), three units ahead of the player.
        GameObject pien = Scena.Obiekt("pien", drzewo.transform, "roslina_div");
        pien.transform.position = new Vector3(0, 1f, 3f);
        pien.AddComponent<BoxCollider>();
        Animator anim = pien.AddComponent<Animator>();
        var div = pien.AddComponent<roslinaDiv>();
        div.aSource = pien.AddComponent<AudioSource>();
        // Index 1 is the clip left on aSource once the tree falls.
        div.clips = new[] { AudioClip.Create("uderzenie", 44100, 1, 44100, false), AudioClip.Create("upadek", 44100, 1, 44100, false) };
        div.owoc = new[] { owoc };
        // recreateTree sits on DRZEWO, the trunk's parent, and shares zestaw.
        drzewo.AddComponent<recreateTree>().trees = zestaw;

        Host.Frames(2);
        GameObject rosnie = GameObject.Find("mlodeDrzewo(Clone)");
        // The sapling clone starts at (0, -1.25, 0) with zero scale.
        Assert.Equal(new Vector3(0, -1.25f, 0), rosnie.transform.position);
        Assert.Equal(Vector3.zero, rosnie.transform.localScale);
        Stwory.Bij(s, "topor");
        Host.RunFor(0.5f);
        // The axe takes 17 of the trunk's 100, leaving 83.
        Assert.Equal(83, div.hpOfDiv);
        // When the tree is felled, the trunk's BoxCollider is removed, destroy is set on its
        // animator and clip 1 is loaded.
        Stwory.Czekaj(() => pien.GetComponent<BoxCollider>() == null, 6f);
        Stwory.Pusc(s);
        Assert.True(anim.GetBool("destroy"));
        Assert.Same(div.clips[1], div.aSource.clip);
        // The dropped fruit brings the scene to between 3 and 5 rigidbodies.
        Assert.InRange(Object.FindObjectsOfType<Rigidbody>().Length, 3, 5);
        // 7.3 s later DRZEWO is gone, and a new DRZEWO under las carries recreateTree with the
        // same zestaw. After 60 s more it too is gone, and a drzewoNowe clone stands at the
        // trunk's old position.
        Host.RunFor(7.3f);
        Assert.False(drzewo);
        Transform nowe = las.Find("DRZEWO");
        Assert.Same(zestaw, nowe.GetComponent<recreateTree>().trees);
        Host.RunFor(60f, 0.1f);
        Assert.False(nowe);
        Assert.Equal(new Vector3(0, 1f, 3f), las.Find("drzewoNowe(Clone)").position);
        // After another 30 s the sapling clone has reached the prefab's scale of 2, and the
        // sadzonka object is gone.
        Host.RunFor(30f, 0.1f);
        Assert.Equal(new Vector3(2, 2, 2), rosnie.transform.localScale);
        Assert.False(GameObject.Find("sadzonka"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J17_UderzenieSkalyDajeKamien()
    {
        mainCharacterCtrl g = Stwory.Swiat();
        strzelajZbroni s = Stwory.Bron(g);
        // The stone prefab is registered and tagged as item_kamien_klocek; its trigger and
        // zbierzItem let the player pick the drop up.
        GameObject kamien = Scena.Zasob("szescianyDoZebrania", "item_kamien_klocek", "item_kamien_klocek");
        kamien.AddComponent<SphereCollider>().isTrigger = true;
        kamien.AddComponent<AudioSource>();
        kamien.AddComponent<zbierzItem>();
        GameObject skala = Scena.Obiekt("skala");
        // Layer 14 alone marks this object as the rock; it carries no tag.
        skala.layer = 14;
        skala.transform.position = new Vector3(0, 1f, 3f);
        skala.AddComponent<BoxCollider>();
        skala.AddComponent<skalaCtrl>();

        Host.Frames(2);
        // A strike with dlon drops one stone at (0, 1.5, 2.5): half a unit toward the player and
        // half a unit above the rock's centre.
        Stwory.Bij(s, "dlon");
        Stwory.Pusc(s);
        GameObject upadl = GameObject.Find("item_kamien_klocek(Clone)");
        Assert.Equal(new Vector3(0, 1.5f, 2.5f), upadl.transform.position);
        // One second of walking forward picks the stone up, so item_kamien_klocek_count becomes 1.
        HostInput.SetAxis("Vertical", 1f);
        Host.RunFor(1f);
        Assert.Equal(1, PlayerPrefs.GetInt("item_kamien_klocek_count"));
        Assert.Empty(Host.Errors);
    }
}

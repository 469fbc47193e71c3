// J39-J44 and J32's player list: the multiplayer level in a Photon room. The host joins the room with its game
// type "m" and puts the player in through PhotonNetwork.Instantiate of the prefab "gracz", as the scene would;
// a remote player's character arrives through PhotonHost.InstantiateFor.
using System.Linq;
using ExitGames.Client.Photon;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Room, player and projectile builders for the multiplayer tests.
/// </summary>
static class Multi
{
    /// <summary>Floor and round timer, the player prefab registered, the room joined with game type m.</summary>
    public static void Pokoj(string m, int sekundy = 300)
    {
        Scena.Nowa();
        // Character choice "2" selects material "materialyMulti/2", named skora2, as the player's
        // skin.
        PlayerPrefs.SetString("wyborPostaci", "2");
        PlayerPrefs.SetString("nick", "Ala");
        PhotonNetwork.playerName = "Ala";
        Scena.Podloga();
        Scena.Dodaj<InRoomRoundTimer>("timer").SecondsPerTurn = sekundy;
        Assets.Register("materialyMulti/2", new Material(Shader.Find("Standard")) { name = "skora2" });
        // Blood, sparks and both flags are Resources prefabs with PhotonViews, so they can be
        // network-instantiated; the tests count their clones.
        foreach (string n in new[] { "krew", "iskry", "flaga_czerwona", "flaga_niebieska" }) Scena.Zasob("", n).AddComponent<PhotonView>();
        Prefab();
        Host.Frame();
        // Room property m is the game type. As J41 and J42 assert, 0 plays with flags, 1 scores
        // red and blue, and 2 scores per player name.
        PhotonHost.JoinOrCreateRoom("pokoj", new Hashtable { { "m", m } });
    }

    public static mainCharacterCtrlMulti Gracz(PhotonPlayer wlasciciel = null, float z = 0f)
    {
        var p = new Vector3(0, 1, z);
        // With no owner, the local client instantiates and owns the character; otherwise the
        // character is created as owned by the remote player.
        GameObject g = wlasciciel == null ? PhotonNetwork.Instantiate("gracz", p, Quaternion.identity, 0)
            : PhotonHost.InstantiateFor(wlasciciel, "gracz", p, Quaternion.identity);
        return g.GetComponent<mainCharacterCtrlMulti>();
    }

    /// <summary>A remote player "Bob" with the blue team and the name key his own client sets, his character at z.</summary>
    public static mainCharacterCtrlMulti Bob(float z = 5f)
    {
        PhotonPlayer bob = PhotonHost.AddRemotePlayer("Bob");
        bob.SetCustomProperties(new Hashtable { { "kolorFlagi", 1 } });
        // Bob's name score key, at 0, is added only in rooms that already hold a "red" score key.
        if (PhotonNetwork.room.customProperties.ContainsKey("red")) PhotonNetwork.room.SetCustomProperties(new Hashtable { { "Bob_name", 0 } });
        return Gracz(bob, z);
    }

    /// <summary>The multiplayer enemy prefab "wrog": model with its Animator as child 0, a body tagged przeciwnik.</summary>
    public static void Wrog()
    {
        GameObject p = Scena.Zasob("", "wrog");
        Scena.Dodaj<Animator>("model", p.transform);
        // The body sits 1 unit up with a 1×2×1 box and is tagged przeciwnik.
        GameObject cialo = Scena.Obiekt("cialo", p.transform, "przeciwnik");
        cialo.transform.localPosition = Vector3.up;
        cialo.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        p.AddComponent<PhotonView>();
        p.AddComponent<NavMeshAgent>();
        p.AddComponent<enemyCtrl>();
    }

    /// <summary>A thrown weapon or rocket prefab under Resources "bronie/".</summary>
    public static void Pocisk(string nazwa)
    {
        GameObject p = Scena.Zasob("bronie", nazwa);
        // A trigger of radius 0.3, so the projectile reports overlaps instead of bouncing off what
        // it hits.
        p.AddComponent<SphereCollider>().isTrigger = true;
        p.GetComponent<SphereCollider>().radius = 0.3f;
        p.AddComponent<Rigidbody>();
        p.AddComponent<PhotonView>();
        p.AddComponent<obiektRzucany>();
    }

    static T UI<T>(string name, Transform parent) where T : Component { return Scena.Dodaj<T>(name, parent); }

    /// <summary>
    /// A hidden message panel with children tlo (0), t1 (1) and t2 (2). The tests read the message
    /// from child 1.
    /// </summary>
    static Transform Info(string name, Transform parent)
    {
        Transform t = Scena.Obiekt(name, parent).transform;
        Scena.Obiekt("tlo", t);
        UI<Text>("t1", t);
        UI<Text>("t2", t);
        t.gameObject.SetActive(false);
        return t;
    }

    static void Prefab()
    {
        // Child order matters: smierc is child 0, which J40 reads as the death view. Under
        // prawaReka, the red flag is child 0 and the blue flag child 1.
        GameObject p = Host.Prefab("gracz");
        p.tag = "Player";
        Assets.Register("gracz", p);
        Transform t = p.transform;
        Scena.Obiekt("smierc", t).SetActive(false);
        Transform canvas = Scena.Obiekt("canvas", t).transform;
        GameObject cam = Scena.Obiekt("cam", t, "MainCamera");
        GameObject nick = Scena.Obiekt("nick", t);
        Transform pasek = Scena.Obiekt("pasekP", t).transform;
        Transform reka = Scena.Obiekt("prawaReka", t).transform;
        Scena.Obiekt("flagaCzerwona", reka).SetActive(false);
        Scena.Obiekt("flagaNiebieska", reka).SetActive(false);
        Transform bronie = Scena.Obiekt("bronie", t).transform;
        // One child per name in Scena.Bronie, each with a ParticleSystem. ustawBron activates one
        // of them by name.
        foreach (string b in Scena.Bronie) UI<ParticleSystem>("efekt", Scena.Obiekt(b, bronie).transform);
        GameObject model = Scena.Obiekt("model", t);
        Transform lufa = Scena.Obiekt("lufa", t).transform;
        // The muzzle, 1 unit up and 0.7 forward, serves as the origin for shots, thrown weapons
        // and rockets alike.
        lufa.localPosition = new Vector3(0, 1, 0.7f);
        Transform tabele = Scena.Obiekt("tabele", canvas).transform;
        // Two 4-slot item grids; in J39 tabelaItemow1 receives the torch and tabelaItemow2 the
        // wood.
        Scena.Siatka("tabela1", 4).SetParent(tabele, false);
        Scena.Siatka("tabela2", 4).SetParent(tabele, false);
        Transform timeout = Info("timeout", canvas), plusOne = Info("plusOne", canvas);

        cam.AddComponent<Camera>();
        var c = p.AddComponent<CharacterController>();
        p.AddComponent<PhotonView>();
        var d = p.AddComponent<instalujDaneMulti>();
        var m = p.AddComponent<mainCharacterCtrlMulti>();
        var s = p.AddComponent<strzelajZbroniMulti>();
        var anim = model.AddComponent<Animator>();
        d.zrodloDzwieku = p.AddComponent<AudioSource>();
        // 15 short generated sounds and, below, 15 ammo sprites.
        d.wszystkieDzwieki = Enumerable.Range(0, 15).Select(i => AudioClip.Create("d" + i, 10, 1, 10, false)).ToArray();
        // The same weapons transform serves as both the data's and the controller's weapon list,
        // so both see which weapon is shown.
        d.wszystkieBronieGracza = m.wszystkieBronie = bronie;
        d.tabelaItemow1 = tabele.GetChild(0);
        d.tabelaItemow2 = tabele.GetChild(1);
        d.monety = UI<Text>("monety", canvas);
        // The ammo label is shared by the data and shooting components, so both write the
        // "magazine/reserve" text that J39 and J43 read.
        d.ammoCount = s.ammoTxt = UI<Text>("ammo", canvas);
        d.ammoImg = UI<Image>("ammoImg", canvas);
        d.ammoSprite = Enumerable.Range(0, 15).Select(i => new Sprite("ammo" + i)).ToArray();
        d.buyAmmoBtn = UI<Button>("kup", canvas);
        d.buyText = UI<Text>("kupTxt", canvas);
        d.cenaAmmoText = UI<Text>("cena", canvas);
        m.gameCtrl = s.gameCtrl = d;
        m.hp = UI<Text>("hp", canvas);
        m.odliczanyCzas = UI<Text>("czas", canvas);
        m.UIGry = Scena.Obiekt("UIGry", canvas);
        m.canvas = canvas;
        m.cam = cam;
        m.pc = cam.GetComponent<Camera>();
        m.ren = model.AddComponent<SkinnedMeshRenderer>();
        m.mojAnimator = d.animatorGlownejPostaci = s.animatorGlownejPostaci = anim;
        m.nickname = nick;
        m.nicknameTxt = nick.AddComponent<TextMesh>();
        m.pasekEnergiiParent = pasek.gameObject;
        m.pasekEnergii = Scena.Obiekt("pasek", pasek);
        m.prawaReka = reka;
        m.timeout = timeout;
        m.plusOne = plusOne.gameObject;
        // SCORE 2 is the score that wins a match (J42). TIME 100 is the starting HP shown as "100
        // 生命". A speed of 5 moves the player about 5 units per second.
        m.SCORE = 2;
        m.TIME = 100f;
        m._speedMovement = 5f;
        s.pktWystrzalu = s.pktUtworzeniaBroni = s.pktUtworzeniaRakiety = lufa;
        // The shooter sends through the prefab's own PhotonView, so its shots belong to this
        // character.
        s.pv = p.GetComponent<PhotonView>();
    }
}

public class MultiTests
{
    [Fact]
    public void J40_GraczDostajeDruzyneWlasnosciINickRuszaSieIWysylaStan()
    {
        Multi.Pokoj("0");
        mainCharacterCtrlMulti bob = Multi.Bob();
        mainCharacterCtrlMulti ja = Multi.Gracz();
        Host.Frames(2);

        // Second in the room: blue team, carrying the blue flag.
        Assert.True(ja.prawaReka.GetChild(1).gameObject.activeSelf);
        Assert.Equal(1, ja.flagaAktywna);
        Assert.Equal(1, PhotonNetwork.player.customProperties["kolorFlagi"]);
        Hashtable pokoj = PhotonNetwork.room.customProperties;
        // Ala's side is recorded: the red score is created at 0 and her name key at 0.
        Assert.Equal(0, pokoj["red"]);
        Assert.Equal(0, pokoj["Ala_name"]);
        // On the local character, the skin follows the character choice, the floating nickname is
        // destroyed, the canvas is detached from the character, and HP reads 100.
        Assert.Equal("skora2", ja.ren.sharedMaterial.name);
        Assert.False(ja.nickname);
        Assert.Null(ja.canvas.parent);
        Assert.Equal("100 生命", ja.hp.text);

        HostInput.SetAxis("Horizontal", 1f);
        Host.RunFor(1f);
        HostInput.SetAxis("Horizontal", 0f);
        Assert.InRange(ja.transform.position.x, 4f, 6f);
        Assert.True(ja.mojAnimator.GetBool("biegnie"));
        // Skip(1) passes over entry 0, the weapon name, which J39 reads.
        object[] wyslane = PhotonHost.LastWritten(ja.photonView);
        Assert.Equal(new object[] { 2, "Ala", 1, 1 }, wyslane.Skip(1).Take(4));

        // Bob's copy shows what his client sends: skin, nickname, both flags, running.
        PhotonHost.Receive(bob.photonView, "m16", 2, "Bob", 0, 2, 5);
        Host.Frames(2);
        Assert.Equal("Bob", bob.nicknameTxt.text);
        Assert.True(bob.prawaReka.GetChild(0).gameObject.activeSelf && bob.prawaReka.GetChild(1).gameObject.activeSelf);
        Assert.True(bob.mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("biegnie"));
        // A remote copy hides its canvas and gains a BoxCollider.
        Assert.False(bob.canvas.gameObject.activeSelf);
        Assert.NotNull(bob.GetComponent<BoxCollider>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J40_UpadekPonizejLimituZabijaGracza()
    {
        Multi.Pokoj("1");
        // Spawned at z 600, the player falls. HP holds at 100 for 0.5 s and is 0 by 2 s; the death
        // view (child 0) then shows, and stats loads 3 s later.
        mainCharacterCtrlMulti ja = Multi.Gracz(null, 600f);
        Host.RunFor(0.5f);
        Assert.Equal("100 生命", ja.hp.text);
        Host.RunFor(1.5f);
        Assert.Equal("0 生命", ja.hp.text);
        Assert.True(ja.transform.GetChild(0).gameObject.activeSelf);
        Host.RunFor(3f);
        Assert.Equal("stats", SceneManager.Loaded.First());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J39_PoziomMultiDajeMonetyAmunicjeKlockiBronIAmunicjeZeSklepu()
    {
        Multi.Pokoj("1");
        Scena.Zasob("szescianyDoTabeli", "c_drewno", "klocek");
        Scena.Zasob("szescianyDoTabeli", "pochodnia");
        mainCharacterCtrlMulti ja = Multi.Gracz();
        mainCharacterCtrlMulti bob = Multi.Bob();
        Host.Frames(2);
        instalujDaneMulti d = ja.gameCtrl;
        // Entering the multiplayer level grants 1000 coins, 98 shotgun rounds in reserve, and 500
        // wood and 500 torches. It also places clones of those items in the two grids.
        Assert.Equal("x1000", d.monety.text);
        Assert.Equal(98, PlayerPrefs.GetInt("ammoShotgun_k"));
        Assert.Equal(500, PlayerPrefs.GetInt("c_drewno_count"));
        Assert.Equal(500, PlayerPrefs.GetInt("pochodnia_count"));
        Assert.Equal("c_drewno(Clone)", d.tabelaItemow2.GetChild(0).GetChild(0).GetChild(0).name);
        Assert.Equal("pochodnia(Clone)", d.tabelaItemow1.GetChild(0).GetChild(0).GetChild(0).name);

        // The weapon button: only the shotgun shows, its ammo label, and the choice goes to the others.
        d.ustawBron("shotgun");
        Host.Frame();
        Assert.Equal(new[] { "shotgun" }, d.wszystkieBronieGracza.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
        Assert.Equal("7/98", d.ammoCount.text);
        // The chosen weapon name is entry 0 of the state this character writes. A received state
        // carrying katana shows only katana on Bob's copy.
        Assert.Equal("shotgun", PhotonHost.LastWritten(ja.photonView)[0]);
        PhotonHost.Receive(bob.photonView, "katana", 2, "Bob", 1, 3, 4);
        Host.Frame();
        Assert.Equal(new[] { "katana" }, bob.wszystkieBronie.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
        // The bare hand has no weapon object: none shows.
        PhotonHost.Receive(bob.photonView, "dlon", 2, "Bob", 1, 3, 4);
        Host.Frame();
        Assert.DoesNotContain(bob.wszystkieBronie.Cast<Transform>(), t => t.gameObject.activeSelf);

        // The shop: too dear, then a refill of the shotgun for 150.
        d.sprawdzCzyGraczMaWystarczajacoDuzoMonet(1200);
        Assert.False(d.buyAmmoBtn.interactable);
        Assert.Equal("NO\nCASH", d.buyText.text);
        // The refill costs 150: 1000 − 150 = 850, and the empty reserve comes back to 98.
        PlayerPrefs.SetInt("ammoShotgun_k", 0);
        d.sprawdzCzyGraczMaWystarczajacoDuzoMonet(150);
        d.amunicjeDoJakiejBroniChceKupic("shotgun");
        d.kupAmmo();
        Assert.Equal(850, PlayerPrefs.GetInt("monety"));
        Assert.Equal("x850", d.monety.text);
        Assert.Equal("7/98", d.ammoCount.text);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData("0", "graczDostalOdInnegoGracza")]
    [InlineData("1", "graczDostalOdInnegoGracza")]
    [InlineData("2", "dostalZGranata")]
    public void J41_ZabityGraczPunktujeRzucaFlagiIDajeStatyZabojcy(string m, string rpc)
    {
        Multi.Pokoj(m);
        mainCharacterCtrlMulti ja = Multi.Gracz();
        mainCharacterCtrlMulti bob = Multi.Bob();
        // Bob's state gives him noz before the hits arrive.
        PhotonHost.Receive(bob.photonView, "noz", 2, "Bob", 1, 2, 4);
        Host.Frames(2);
        PhotonView v = bob.photonView;
        // Each hit is sent to Bob's owner as coming from this player. The loop stops once his HP
        // is 0, capped at 25 calls.
        for (int i = 0; i < 25 && bob.hpWartosc > 0; i++) v.RPC(rpc, v.owner, PhotonNetwork.player.ID);
        v.RPC(rpc, v.owner, PhotonNetwork.player.ID); // a hit still in flight scores nothing more

        Assert.Equal("0 生命", bob.hp.text);
        Assert.Equal(1, PlayerPrefs.GetInt("killedEnemies"));
        // Coins per kill are expected within 1–9 and exp within 5–14.
        Assert.InRange(PlayerPrefs.GetInt("coinsEarned"), 1, 9);
        Assert.InRange(PlayerPrefs.GetInt("expGained"), 5, 14);
        Hashtable pokoj = PhotonNetwork.room.customProperties;
        Text info = ja.plusOne.transform.GetChild(1).GetComponent<Text>();
        // In the flag game, Bob's death drops both flags as two network objects and sets his flag
        // state to 3. In the team game, red scores 1 and dlaKogoPkt is 0, with a RED message. In
        // the name game, Ala's key becomes 1, dlaKogoPkt and the message name her, and Bob loses
        // his tag.
        if (m == "0")
        {
            Assert.Equal(2, GameObject.FindObjectsOfType<PhotonView>().Count(p => p.name.StartsWith("flaga_")));
            Assert.Equal(3, bob.flagaAktywna);
        }
        else if (m == "1") Assert.Equal(new object[] { 1, 0, "RED" }, new[] { pokoj["red"], pokoj["dlaKogoPkt"], info.text });
        else Assert.Equal(new object[] { 1, "Ala", "Ala", "Untagged" }, new[] { pokoj["Ala_name"], pokoj["dlaKogoPkt"], info.text, bob.tag });
        Assert.Empty(Host.Errors);
        // stats loads within 3 s of the kill.
        Host.RunFor(3f);
        Assert.Contains("stats", SceneManager.Loaded);
    }

    [Fact]
    public void J42_DruzynaZLimitemPunktowWygrywaIWracaDoStatystyk()
    {
        Multi.Pokoj("1");
        mainCharacterCtrlMulti ja = Multi.Gracz();
        Host.Frames(2);
        // Another client's kill brings red to SCORE.
        PhotonNetwork.room.SetCustomProperties(new Hashtable { { "red", 2 }, { "dlaKogoPkt", 0 } });
        Assert.True(ja.timeout.gameObject.activeSelf);
        Assert.Equal("RED TEAM HAS WON THE MATCH", ja.timeout.GetChild(1).GetComponent<Text>().text);
        Assert.Equal(1, PlayerPrefs.GetInt("won"));
        // Each client then marks the game over: the win is not counted again.
        PhotonNetwork.room.SetCustomProperties(new Hashtable { { "koniecGry", true } });
        Assert.Equal(1, PlayerPrefs.GetInt("won"));
        // stats loads after 4.9 s but by 5.1 s, and the client has left the room by then.
        Host.RunFor(4.9f);
        Assert.Empty(SceneManager.Loaded);
        Host.RunFor(0.2f);
        Assert.Equal("stats", SceneManager.Loaded.Single());
        Assert.False(PhotonNetwork.inRoom);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData("1", "red", 0, "RED TEAM HAS WON THE MATCH", 1)]
    [InlineData("1", "blue", 1, "BLUE TEAM HAS WON THE MATCH", 0)]
    [InlineData("1", null, null, "THERE IS NO WINNER", 0)]
    [InlineData("2", "Ala_name", "Ala", "Ala HAS WON THE MATCH", 1)]
    [InlineData("2", null, null, "THERE IS NO WINNER", 0)]
    public void J42_KoniecCzasuOglaszaZwyciezceLubRemis(string m, string klucz, object kto, string komunikat, int wygrane)
    {
        // A 3 s round. Rows with klucz give that side a score of 1; rows without it leave every
        // score untouched, for a draw.
        Multi.Pokoj(m, 3);
        mainCharacterCtrlMulti ja = Multi.Gracz();
        Host.Frames(2);
        if (klucz != null) PhotonNetwork.room.SetCustomProperties(new Hashtable { { klucz, 1 }, { "dlaKogoPkt", kto } });
        // The end panel is still hidden at 1.5 s. By 2.5 s the room holds koniecGry, the clock
        // reads 0.0, and the panel shows the result.
        Host.RunFor(1.5f);
        Assert.False(ja.timeout.gameObject.activeSelf);
        Host.RunFor(1f);
        Assert.Equal(true, PhotonNetwork.room.customProperties["koniecGry"]);
        Assert.Equal("Remaining time: 0.0", ja.odliczanyCzas.text);
        Assert.True(ja.timeout.gameObject.activeSelf);
        Assert.Equal(komunikat, ja.timeout.GetChild(1).GetComponent<Text>().text);
        // won is 1 only in rows where red or Ala wins, so Ala, the only player in the room, counts
        // as red.
        Assert.Equal(wygrane, PlayerPrefs.GetInt("won"));
        Host.RunFor(5f);
        Assert.Contains("stats", SceneManager.Loaded);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Counts network objects named as clones of the given prefab, such as the blood or spark
    /// effects a hit spawns.
    /// </summary>
    static int Klony(string nazwa) { return GameObject.FindObjectsOfType<PhotonView>().Count(p => p.name == nazwa + "(Clone)"); }

    [Fact]
    public void J43_PistoletTrafiaGraczaIZabieraNaboj()
    {
        Multi.Pokoj("1");
        mainCharacterCtrlMulti ja = Multi.Gracz();
        mainCharacterCtrlMulti bob = Multi.Bob();
        Host.Frames(2);
        ja.gameCtrl.ustawBron("pistolet");
        var s = ja.GetComponent<strzelajZbroniMulti>();
        // A 0.1 s trigger pull fires one round: 20/80 becomes 19/80, Bob loses 5–9 HP, and one
        // blood effect appears.
        s.strzelaj();
        Host.RunFor(0.1f);
        s.przestanStrzelac();
        Host.RunFor(1f);
        Assert.Equal("19/80", s.ammoTxt.text);
        Assert.InRange(bob.hpWartosc, 91, 95);
        Assert.Equal(1, Klony("krew"));
        // An empty magazine reloads only the 5 rounds left in reserve.
        PlayerPrefs.SetInt("ammoPistolet_m", 0);
        PlayerPrefs.SetInt("ammoPistolet_k", 5);
        s.strzelaj();
        Host.RunFor(0.1f);
        Assert.Equal("5/0", s.ammoTxt.text);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData("maszyna", "robot")]
    [InlineData("car_Col", "car")]
    [InlineData("tank_Col", "tank")]
    [InlineData("airplane", "airplane")]
    public void J43_StrzalWMaszyneOdejmujeJejHp(string tagKolidera, string tagMaszyny)
    {
        Multi.Pokoj("1");
        mainCharacterCtrlMulti ja = Multi.Gracz();
        GameObject maszyna = Scena.Obiekt("maszyna", null, tagMaszyny);
        maszyna.transform.position = new Vector3(0, 1, 5);
        // When the collider tag equals the machine tag, the box sits on the machine itself.
        // Otherwise it sits on a grandchild, and the hit is still expected to reach carTrigger on
        // the root.
        GameObject kadlub = tagKolidera == tagMaszyny ? maszyna : Scena.Obiekt("kadlub", Scena.Obiekt("czesc", maszyna.transform).transform, tagKolidera);
        kadlub.AddComponent<BoxCollider>().size = new Vector3(3, 3, 3);
        maszyna.AddComponent<PhotonView>();
        var ct = maszyna.AddComponent<carTrigger>();
        ct.pasekHP = Scena.Obiekt("pasekHP", maszyna.transform).transform;
        Host.Frames(2);
        ja.gameCtrl.ustawBron("m16");
        ja.GetComponent<strzelajZbroniMulti>().strzelaj();
        Host.RunFor(0.1f);
        // One m16 round takes 1 of 100 HP, and the bar's x scale follows hp/100: 99/100 = 0.99.
        Assert.Equal(99, ct.hpValue);
        Assert.Equal(0.99f, ct.pasekHP.localScale.x, 3);
        Assert.Equal(1, Klony("iskry"));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData("pistolet", true)]
    [InlineData("miotacz", false)]
    public void J43_StrzalWPrzeciwnikaPrzejmujeGoTylkoZBroniPalnej(string bron, bool przejety)
    {
        Multi.Pokoj("1");
        Multi.Wrog();
        mainCharacterCtrlMulti ja = Multi.Gracz();
        PhotonPlayer bob = PhotonHost.AddRemotePlayer("Bob");
        // The enemy is owned by Bob. A pistol hit should move its ownership to this client and
        // draw blood; miotacz should do neither.
        enemyCtrl wrog = PhotonHost.InstantiateFor(bob, "wrog", new Vector3(0, 0, 5), Quaternion.identity).GetComponent<enemyCtrl>();
        Host.Frames(2);
        ja.gameCtrl.ustawBron(bron);
        ja.GetComponent<strzelajZbroniMulti>().strzelaj();
        Host.RunFor(0.1f);
        Assert.Equal(przejety, wrog.pv.isMine);
        Assert.Equal(przejety ? 1 : 0, Klony("krew"));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData("bazooka", "nabojBazooki")]
    [InlineData("granat", "granat")]
    public void J43_RzutGranatuIRakietaBazookiRaniaGracza(string bron, string pocisk)
    {
        Multi.Pokoj("2");
        Multi.Pocisk(pocisk);
        mainCharacterCtrlMulti ja = Multi.Gracz();
        mainCharacterCtrlMulti bob = Multi.Bob(3f);
        Host.Frames(2);
        ja.gameCtrl.ustawBron(bron);
        ja.GetComponent<strzelajZbroniMulti>().strzelaj();
        Host.RunFor(0.4f);
        // The rocket leaves after 0.3 s, from the shotgun pose; the grenade after 0.5 s, thrown.
        Assert.Equal(bron == "bazooka", bob.hpWartosc < 100);
        Assert.True(ja.mojAnimator.GetCurrentAnimatorStateInfo(0).IsName(bron == "bazooka" ? "shotgun_anim" : "rzut_anim"));
        Host.RunFor(0.6f);
        // By 1.0 s the projectile is gone, the ammo label reads 99 with no reserve part, and Bob
        // has lost 5–9 HP.
        Assert.Equal(0, Klony(pocisk));
        Assert.Equal("99", ja.gameCtrl.ammoCount.text);
        Assert.InRange(bob.hpWartosc, 91, 95);
        // Once the controller leaves the throw pose the weapon fires again; an empty magazine launches nothing.
        ja.mojAnimator.Play("idle");
        PlayerPrefs.SetInt(bron == "bazooka" ? "ammoBazooka_m" : "ammoGranat_m", 0);
        Host.RunFor(0.2f);
        ja.GetComponent<strzelajZbroniMulti>().strzelaj();
        Host.RunFor(1f);
        Assert.True(ja.mojAnimator.GetCurrentAnimatorStateInfo(0).IsName(bron == "bazooka" ? "shotgun_anim" : "rzut_anim"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J44_WrogGoniGraczaGryzieGoIGinieOdTrafien()
    {
        Multi.Pokoj("1");
        Multi.Wrog();
        mainCharacterCtrlMulti ja = Multi.Gracz();
        // A scene-owned enemy spawned 12 units ahead of the player.
        enemyCtrl wrog = PhotonNetwork.InstantiateSceneObject("wrog", new Vector3(0, 0, 12), Quaternion.identity, 0, null).GetComponent<enemyCtrl>();
        Host.RunFor(1f);
        // Within 1 s it closes to between 8 and 9.5 on z without yet hurting the player. 2.5 s
        // later its bites have cost 5–18 HP, and the label tracks hpWartosc.
        Assert.InRange(wrog.transform.position.z, 8f, 9.5f);
        Assert.Equal("100 生命", ja.hp.text);
        Host.RunFor(2.5f);
        Assert.InRange(ja.hpWartosc, 82, 95);
        Assert.Equal(ja.hpWartosc + " 生命", ja.hp.text);

        // Twenty hits as strzelajZbroniMulti sends them: the enemy dies, and its owner removes it 2 s later.
        for (int i = 0; i < 20; i++) wrog.pv.RPC("atakowany", PhotonTargets.AllBuffered);
        // After the 20 hits, the model (child 0) plays die.
        Assert.True(wrog.transform.GetChild(0).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("die"));
        // The player's HP is recorded so the test can check that a dying enemy bites no more. The
        // object must last to 1.9 s and be gone by 2.1 s.
        int hp = ja.hpWartosc;
        Host.RunFor(1.9f);
        Assert.True(wrog);
        Host.RunFor(0.2f);
        Assert.False(wrog);
        Assert.Equal(hp, ja.hpWartosc);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J41_BotZabijaGraczaBezPunktowIStatystyk()
    {
        Multi.Pokoj("1");
        Multi.Wrog();
        mainCharacterCtrlMulti ja = Multi.Gracz();
        PhotonNetwork.InstantiateSceneObject("wrog", new Vector3(0, 0, 4), Quaternion.identity, 0, null);
        // Frames of 0.05 s each, at most 800 of them (40 s), until the enemy has killed the
        // player.
        for (int i = 0; i < 800 && ja.hpWartosc > 0; i++) Host.Frame(0.05f);
        Assert.Equal("0 生命", ja.hp.text);
        Assert.True(ja.mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("die_anim"));
        // A bot kill adds no kill stat and gives blue, the other team, no point.
        Assert.Equal(0, PlayerPrefs.GetInt("killedEnemies"));
        Assert.Equal(0, PhotonNetwork.room.customProperties["blue"]);
        Host.RunFor(3f);
        Assert.Contains("stats", SceneManager.Loaded);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J32_ListaGraczyPokazujeKazdegoZKoloremDruzyny()
    {
        Multi.Pokoj("1");
        Multi.Gracz();
        Multi.Bob();
        GameObject wiersz = Scena.Zasob("", "daneGracza");
        Scena.Dodaj<Text>("nick", Scena.Obiekt("opis", wiersz.transform).transform);
        Scena.Dodaj<Image>("kolor", wiersz.transform);
        var w = Scena.Dodaj<wlaczLubWylaczTabeleBroni>("panele");
        w.tabela = Scena.Obiekt("tabela");
        w.tabelaSklepu = Scena.Obiekt("sklep");
        w.tabelaInwentarza = Scena.Obiekt("inwentarz");
        w.touchPad = Scena.Obiekt("touchPad");
        w.chat = Scena.Obiekt("chat");
        w.chatCd = Scena.Obiekt("chatCd");
        w.listaGraczy = Scena.Obiekt("lista");
        w.listaGraczy.SetActive(false);
        var content = Scena.Obiekt("content", w.listaGraczy.transform).AddComponent<RectTransform>();
        content.sizeDelta = new Vector2(300, 0);
        w.siatkaListyGraczy = Scena.Obiekt("siatka", content).transform;
        Host.Frames(2);

        // Three toggles leave the list open, since the count is odd. Chat, the weapon table and
        // the shop are hidden.
        for (int i = 0; i < 3; i++) w.wlaczLubWylaczListeGraczy();
        Host.Frame();
        Assert.True(w.listaGraczy.activeSelf);
        Assert.False(w.chat.activeSelf || w.tabela.activeSelf || w.tabelaSklepu.activeSelf);
        Transform[] wiersze = w.siatkaListyGraczy.Cast<Transform>().ToArray();
        // One row per player, in join order. The nick sits at child 0/0, and the Image at child 1
        // takes the team colour: red for Ala, blue for Bob.
        Assert.Equal(new[] { "Ala", "Bob" }, wiersze.Select(t => t.GetChild(0).GetChild(0).GetComponent<Text>().text));
        Assert.Equal(new[] { Color.red, Color.blue }, wiersze.Select(t => t.GetChild(1).GetComponent<Image>().color));
        // With two rows, the content height becomes 140 and the width stays at 300.
        Assert.Equal(new Vector2(300, 140), content.sizeDelta);
        // A fourth toggle closes the list and shows the chat again.
        w.wlaczLubWylaczListeGraczy();
        Assert.True(w.chat.activeSelf && !w.listaGraczy.activeSelf);
        Assert.Empty(Host.Errors);
    }
}

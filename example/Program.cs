// The host's part of the single-player level: builds the objects the first jobs need (the scene itself is not
// part of the project), runs frames with some input and prints what came back. PlayerPrefs are saved to
// playerprefs.txt, so a second run continues from the first one's coins and ammo.
using System;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static GameObject Obiekt(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static T Ui<T>(string name) where T : Component { return Obiekt(name).AddComponent<T>(); }

    static void Main()
    {
        Host.Reset();
        Console.WriteLine(PlayerPrefs.HasKey("monety") ? "continuing from the saved PlayerPrefs" : "first run");

        var ziemia = Obiekt("ziemia");
        ziemia.transform.position = new Vector3(0, -0.5f, 0);
        ziemia.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
        Obiekt("Main Camera").AddComponent<Camera>().tag = "MainCamera";

        // The player: character model, weapons and the gun's muzzle facing +x.
        var gracz = Obiekt("gracz");
        gracz.tag = "Player";
        gracz.transform.position = new Vector3(0, 1.1f, 0);
        gracz.transform.rotation = Quaternion.Euler(0, 90, 0);
        var mcc = gracz.AddComponent<mainCharacterCtrl>();
        var model = Obiekt("pokemon0", gracz.transform);
        model.AddComponent<Animator>();
        model.AddComponent<weaponsPokemon>().w = model.transform;
        model.SetActive(false);
        mcc.pokemons = new[] { model };
        mcc.family = Obiekt("rodzina").transform;
        Obiekt("rodzina0", mcc.family).SetActive(false);
        mcc.bronie = Obiekt("bronie", gracz.transform).transform;
        mcc.cameraDie = Obiekt("cameraDie");
        mcc.UIGry = Obiekt("UIGry");
        mcc._speedMovement = 5f;
        gracz.AddComponent<CharacterController>();
        var bron = gracz.AddComponent<strzelajZbroni>();
        bron.pktWystrzalu = Obiekt("lufa", gracz.transform).transform;
        bron.pktWystrzalu.localPosition = new Vector3(0, 0.5f, 1f);
        Obiekt("efekt", Obiekt("pistolet", mcc.bronie).transform).AddComponent<ParticleSystem>();

        // instalujDane with its UI.
        var dane = Obiekt("gameCtrl").AddComponent<instalujDane>();
        dane.zrodloDzwieku = dane.gameObject.AddComponent<AudioSource>();
        dane.wszystkieDzwieki = new AudioClip[15];
        for (int i = 0; i < 15; i++) dane.wszystkieDzwieki[i] = AudioClip.Create("dzwiek" + i, 4410, 1, 44100, false);
        dane.wszystkieBronieGracza = mcc.bronie;
        dane.postacGlowna = gracz;
        dane.animatorGlownejPostaci = model.GetComponent<Animator>();
        dane.hp = Ui<Text>("hp");
        dane.monety = Ui<Text>("monety");
        dane.ammoCount = Ui<Text>("ammo");
        dane.ammoImg = Ui<Image>("ammoImg");
        dane.ammoSprite = new Sprite[15];
        dane.efektKrwiAnim = Ui<Animator>("krew");
        dane.koniecGry = Ui<Animator>("koniecGry");
        dane.tabelaItemow1 = Obiekt("tabela1").transform;
        dane.tabelaItemow2 = Obiekt("tabela2").transform;
        dane.tabelaItemow3 = Obiekt("tabela3").transform;
        dane.tabelaItemowDolna = Obiekt("dolna").transform;
        var panel = Obiekt("lvlExpCoins");
        for (int i = 0; i < 3; i++) Obiekt("napis" + i, panel.transform).AddComponent<Text>();
        panel.AddComponent<lvlExpCoins>();

        // A coin two units ahead.
        var moneta = Obiekt("moneta");
        moneta.transform.position = new Vector3(2, 1, 0);
        moneta.AddComponent<SphereCollider>().isTrigger = true;
        moneta.AddComponent<zbieranieCtrl>();

        // A dinosaur further on: the model at child 0 carries the "enemy" collider and the health bar.
        var dino = Obiekt("dinozaur");
        dino.transform.position = new Vector3(15, 0, 0);
        var dinoModel = Obiekt("model", dino.transform);
        dinoModel.tag = "enemy";
        dinoModel.AddComponent<Animator>();
        dinoModel.AddComponent<AudioSource>();
        dinoModel.AddComponent<SkinnedMeshRenderer>();
        var ciało = dinoModel.AddComponent<BoxCollider>();
        ciało.size = new Vector3(2, 4, 2);
        Obiekt("pasek", Obiekt("ui", dinoModel.transform).transform);
        dino.AddComponent<SphereCollider>().isTrigger = true;
        dino.AddComponent<UnityEngine.AI.NavMeshAgent>();
        var wrog = dino.AddComponent<enemyCtrlSingle>();
        wrog.mojeZachowanie = enemyCtrlSingle.zachowanie.neutralny;
        wrog.createEgg = false;

        Host.Frames(5);
        int monetyPrzed = PlayerPrefs.GetInt("monety");

        // Walk forward into the coin, then stop.
        HostInput.SetAxis("Vertical", 1f);
        Host.RunFor(1f);
        HostInput.SetAxis("Vertical", 0f);

        // Pick the pistol and fire at the dinosaur for two seconds.
        dane.ustawBron("pistolet");
        bron.strzelaj();
        Host.RunFor(2f);
        bron.przestanStrzelac();
        Host.RunFor(0.5f);

        Console.WriteLine("coins: " + monetyPrzed + " -> " + PlayerPrefs.GetInt("monety") + " (label " + dane.monety.text + ")");
        Console.WriteLine("ammo label: " + dane.ammoCount.text);
        Console.WriteLine("dinosaur hp: " + wrog.hp);
        PlayerPrefs.Save();
    }
}

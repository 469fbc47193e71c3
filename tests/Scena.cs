// Builds the few scene objects the jobs need, as the level's scene would hold them (the scenes themselves
// are not part of the project). Every test starts with Scena.Nowa(): a fresh engine, prefs and assets.
using System;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Scene builders shared by the test classes; the tested scripts and the asserts find objects by
/// name, tag and child index, so those must match exactly.
/// </summary>
public static class Scena
{
    /// <summary>
    /// Fifteen names. Poziom makes each one a child of wszystkieBronieGracza, and the tests pick a
    /// weapon with ustawBron using the same string. Poziom also creates fifteen ammoSprite entries,
    /// matching this count.
    /// </summary>
    public static readonly string[] Bronie = { "pistolet", "shotgun", "m16", "minigun", "tesla", "topor", "trucizna",
        "miotacz", "noz", "pila", "koktajl", "katana", "c4", "granat", "bazooka" };

    /// <summary>
    /// Prefs are wiped, so the counters the tests assert on, such as killedEnemies, exp or
    /// goldenEgg, start from nothing unless a test sets them.
    /// </summary>
    public static void Nowa()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
    }

    public static GameObject Obiekt(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name);
        // worldPositionStays is false, so the child keeps identity local values and sits exactly
        // on its parent.
        if (parent != null) go.transform.SetParent(parent, false);
        // Without a tag the object keeps Unity's default, Untagged.
        if (tag != null) go.tag = tag;
        return go;
    }

    public static T Dodaj<T>(string name, Transform parent = null) where T : Component
    {
        // Each component gets its own new object, which is a root unless a parent is given.
        return Obiekt(name, parent).AddComponent<T>();
    }

    /// <summary>A grid of slots, each with child 0 (and, for the bottom bar, a first child inside it).</summary>
    public static Transform Siatka(string name, int sloty, bool dolna = false)
    {
        Transform t = Obiekt(name).transform;
        // For sloty 6 this makes slot0 to slot5, each with c0 as child 0. With dolna, each c0 also
        // gets tlo as its own child 0.
        for (int i = 0; i < sloty; i++)
        {
            Transform slot = Obiekt("slot" + i, t).transform;
            Transform c0 = Obiekt("c0", slot).transform;
            if (dolna) Obiekt("tlo", c0);
        }
        return t;
    }

    /// <summary>A prefab registered under Resources path folder/name.</summary>
    public static GameObject Zasob(string folder, string name, string tag = null)
    {
        GameObject p = Host.Prefab(name);
        if (tag != null) p.tag = tag;
        // The key joins folder and name with a slash, e.g. "owoce/item_pokemon_klocek". Instances
        // come out named name + "(Clone)", which is how the tests find them.
        Assets.Register(folder + "/" + name, p);
        return p;
    }

    /// <summary>The player: CharacterController, mainCharacterCtrl with its characters, family and weapons.</summary>
    public static mainCharacterCtrl Gracz(Vector3 pozycja)
    {
        GameObject g = Obiekt("Player", null, "Player");
        g.transform.position = pozycja;
        var mcc = g.AddComponent<mainCharacterCtrl>();
        mcc.cameraDie = Obiekt("cameraDie", g.transform);
        mcc.cameraDie.SetActive(false);
        mcc.UIGry = Obiekt("UIGry");
        mcc.skok = Obiekt("skok");
        mcc.family = Obiekt("family").transform;
        mcc.bronie = Obiekt("bronie", g.transform).transform;
        // One pass per entry of pokemons. Each entry gets an Animator and a weaponsPokemon whose w
        // is its own child, and it starts inactive. It is paired with an inactive rodzina+i under
        // family, at the same child index.
        for (int i = 0; i < mcc.pokemons.Length; i++)
        {
            GameObject p = mcc.pokemons[i] = Obiekt("pokemon" + i, g.transform);
            p.AddComponent<Animator>();
            p.AddComponent<weaponsPokemon>().w = Obiekt("w", p.transform).transform;
            p.SetActive(false);
            Obiekt("rodzina" + i, mcc.family).SetActive(false);
        }
        // The walking timings in the tests depend on this speed, e.g. the 3.8 s of forward axis
        // that J12 needs to reach the nest at z 20.
        mcc._speedMovement = 5f;
        var cc = g.AddComponent<CharacterController>();
        return mcc;
    }

    public static GameObject Podloga(float y = 0f)
    {
        GameObject f = Obiekt("podloga");
        // The box is 1 high and centred at y - 0.5, so its top face lies at y. For the default y 0
        // it spans -1 to 0, and the player at y 1.1 stands above it.
        f.transform.position = new Vector3(0, y - 0.5f, 0);
        f.AddComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);
        return f;
    }

    /// <summary>The level's instalujDane with its UI, weapons and inventory grids; the player holds it as postacGlowna.</summary>
    public static instalujDane Poziom(mainCharacterCtrl gracz = null, int sloty = 6)
    {
        GameObject ctrl = Obiekt("gameCtrl");
        var d = ctrl.AddComponent<instalujDane>();
        d.zrodloDzwieku = ctrl.AddComponent<AudioSource>();
        d.wszystkieDzwieki = new AudioClip[20];
        // Twenty one-second mono clips at 44100 Hz, so every sound index from 0 to 19 resolves to
        // a clip.
        for (int i = 0; i < d.wszystkieDzwieki.Length; i++) d.wszystkieDzwieki[i] = AudioClip.Create("dzwiek" + i, 44100, 1, 44100, false);
        d.tabelaWyboruBroni = Obiekt("tabelaWyboruBroni");
        d.tabelaSklepu = Obiekt("tabelaSklepu");
        // With a player, the weapon children go under the player's own bronie, so the weapon that
        // ustawBron picks is carried by that player. Without one, they hang under a separate root.
        d.wszystkieBronieGracza = (gracz != null ? gracz.bronie : Obiekt("bronie").transform);
        foreach (string b in Bronie) Obiekt(b, d.wszystkieBronieGracza);
        d.animatorGlownejPostaci = Dodaj<Animator>("postac");
        d.postacGlowna = gracz != null ? gracz.gameObject : Obiekt("postac");
        d.hp = Dodaj<Text>("hp");
        d.monety = Dodaj<Text>("monety");
        d.buyAmmoBtn = Dodaj<Button>("buy");
        d.buyAmmoTxt = Dodaj<Text>("buyTxt");
        d.cenaAmmoText = Dodaj<Text>("cena");
        d.ammoCount = Dodaj<Text>("ammoCount");
        d.ammoImg = Dodaj<Image>("ammoImg");
        d.ammoSprite = new Sprite[15];
        for (int i = 0; i < 15; i++) d.ammoSprite[i] = new Sprite { name = "ammo" + i };
        d.efektKrwiAnim = Dodaj<Animator>("efektKrwi");
        d.koniecGry = Dodaj<Animator>("koniecGry");
        d.tabelaItemow1 = Siatka("tabela1", sloty);
        d.tabelaItemow2 = Siatka("tabela2", sloty);
        d.tabelaItemow3 = Siatka("tabela3", sloty);
        d.tabelaItemowDolna = Siatka("dolna", sloty, true);
        d.obrotItemu = Obiekt("obrotItemu");
        d.obrotItemu.SetActive(false);
        return d;
    }
}

// J2-J4, J6: weapon choice, ammo shop, health and game over, player movement in the single-player level.
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using D = globalData.dane;

/// <summary>
/// Level setup helpers shared by these tests; MenuTests also reuses Gracz when it builds its own
/// level scenes.
/// </summary>
public static class GraczScena
{
    /// <summary>
    /// Spawns the player at the origin, raised 1.1 on y; J6 measures jumps and landings against the
    /// height it settles at.
    /// </summary>
    public static mainCharacterCtrl Gracz() { return Scena.Gracz(new Vector3(0, 1.1f, 0)); }

    /// <summary>Floor, player and level controller, loaded and started.</summary>
    public static (mainCharacterCtrl, instalujDane) Poziom()
    {
        Scena.Nowa();
        Scena.Podloga();
        mainCharacterCtrl g = Gracz();
        instalujDane d = Scena.Poziom(g);
        // Three frames let the level controller and the player run their start-up before a test
        // acts on them.
        Host.Frames(3);
        return (g, d);
    }

    public static string[] Aktywne(instalujDane d)
    {
        // Returns the names of the active weapon children in child order. Tests compare the result
        // with a one-item array, so exactly one weapon must show, or none for the bare hand.
        return d.wszystkieBronieGracza.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
    }

    /// <summary>
    /// Reads only animator layer 0 and only its current state.
    /// </summary>
    public static bool Stan(Animator a, string s) { return a.GetCurrentAnimatorStateInfo(0).IsName(s); }
}

public class GraczTests
{
    [Fact]
    public void J2_WybranaBronJedynaAktywnaZAmunicja()
    {
        var (g, d) = GraczScena.Poziom();
        d.ustawBron("pistolet");
        Assert.Equal(new[] { "pistolet" }, GraczScena.Aktywne(d));
        Assert.Equal("20/80", d.ammoCount.text);
        Assert.Same(d.ammoSprite[0], d.ammoImg.sprite);

        // The item placed in slot 1 of the lower bar is named "1,1,1,1,1". Choosing that slot is
        // expected to equip the axe, with sprite 5 and the infinite-ammo label.
        Transform pole = d.tabelaItemowDolna.GetChild(1).GetChild(0);
        Scena.Obiekt("1,1,1,1,1", pole);
        d.ustawBronZDolnegoInterfejsu(pole);
        Assert.Equal(new[] { "topor" }, GraczScena.Aktywne(d));
        Assert.Same(d.ammoSprite[5], d.ammoImg.sprite);
        Assert.Equal("∞", d.ammoCount.text);

        // Slot 2 holds no item. Choosing it leaves no weapon active and sets the current weapon
        // name to dlon.
        d.ustawBronZDolnegoInterfejsu(d.tabelaItemowDolna.GetChild(2).GetChild(0));
        Assert.Empty(GraczScena.Aktywne(d));
        Assert.Equal("dlon", D.nazwaAktualnejBroni);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J3_SklepSprzedajeAmunicjeZaZapisaneMonety()
    {
        var (g, d) = GraczScena.Poziom();
        // The level starts with a balance of 1000: a price of 1001 disables the buy button, and
        // 1000 enables it.
        d.sprawdzCzyGraczMaWystarczajacoDuzoMonet(1001);
        Assert.False(d.buyAmmoBtn.interactable);
        Assert.Equal("NO\nCASH", d.buyAmmoTxt.text);
        d.sprawdzCzyGraczMaWystarczajacoDuzoMonet(1000);
        Assert.True(d.buyAmmoBtn.interactable);
        Assert.Equal("BUY", d.buyAmmoTxt.text);

        // The reserve is set to 3 before the purchase. Paying 300 leaves 1000 − 300 = 700. The
        // label then reads 7 in the magazine and 98 in reserve, and the shotgun becomes the only
        // active weapon.
        PlayerPrefs.SetInt("ammoShotgun_k", 3);
        d.sprawdzCzyGraczMaWystarczajacoDuzoMonet(300);
        d.amunicjeDoJakiejBroniChceKupic("shotgun");
        d.kupAmmo();
        Assert.Equal(98, PlayerPrefs.GetInt("ammoShotgun_k"));
        Assert.Equal(700, PlayerPrefs.GetInt("monety"));
        Assert.Equal("x700", d.monety.text);
        Assert.Equal("7/98", d.ammoCount.text);
        Assert.Equal(new[] { "shotgun" }, GraczScena.Aktywne(d));

        // Laser ammo priced at 100 is requested and bought, yet the stored balance stays at 700.
        d.sprawdzCzyGraczMaWystarczajacoDuzoMonet(100);
        d.amunicjeDoJakiejBroniChceKupic("laser");
        d.kupAmmo();
        Assert.Equal(700, PlayerPrefs.GetInt("monety"));

        // A coin picked up after the purchase counts from the balance left, not the one before.
        D.kolekcjaMonet(1);
        Assert.Equal(701, PlayerPrefs.GetInt("monety"));
        Assert.Equal("x701", d.monety.text);
    }

    [Fact]
    public void J4_ObrazeniaObnizajaHPAZeroKonczyGre()
    {
        var (g, d) = GraczScena.Poziom();
        // HP starts at 500, so a hit of 120 leaves 380. The hit plays the blood overlay and leaves
        // the controller running.
        D.hpGracza(-120);
        Assert.Equal("380 生命", d.hp.text);
        Assert.True(GraczScena.Stan(d.efektKrwiAnim, "efektKrwiGraczaAnim"));
        Assert.True(g.enabled);

        // The remaining 380 brings HP to exactly 0. This shows the death camera, hides the game
        // UI, disables the controller, and plays both the fade and the character's die animation.
        D.hpGracza(-380);
        Assert.Equal("0 生命", d.hp.text);
        Assert.True(g.cameraDie.activeSelf);
        Assert.False(g.UIGry.activeSelf);
        Assert.False(g.enabled);
        Assert.True(GraczScena.Stan(d.koniecGry, "sciemniaObraz"));
        Assert.True(GraczScena.Stan(g.pokemons[0].GetComponent<Animator>(), "die_anim"));
        // Menu scene 0 must load after 1.9 s but by 2.1 s, so the game-over delay falls within
        // that window.
        Host.RunFor(1.9f);
        Assert.Empty(SceneManager.Loaded);
        Host.RunFor(0.2f);
        Assert.Equal(new[] { "0" }, SceneManager.Loaded);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J6_GalkaPrzesuwaSkokTylkoZZiemiJetpackPrzelacza()
    {
        var (g, d) = GraczScena.Poziom();
        Transform t = g.transform;
        // One second of full right input should move the player about 5 units along x.
        HostInput.SetAxis("Horizontal", 1f);
        Host.RunFor(1f);
        HostInput.SetAxis("Horizontal", 0f);
        Assert.InRange(t.position.x, 4.5f, 5.5f);
        float y0 = t.position.y;

        HostInput.SetKey(KeyCode.Space, true);
        Host.RunFor(0.3f);
        HostInput.SetKey(KeyCode.Space, false);
        // After 0.3 s of holding Space, the player has risen more than 1 unit above its resting
        // height.
        Assert.True(t.position.y > y0 + 1f);
        Host.RunFor(0.45f);
        float y1 = t.position.y;
        // A second jump request 0.75 s into the jump must not lift the player. Two frames later it
        // is lower than y1, and 2 s later it has landed back at y0 to three decimals.
        g.podskok();
        Host.Frames(2);
        Assert.True(t.position.y < y1);
        Host.RunFor(2f);
        Assert.Equal(y0, t.position.y, 3);

        // The first jetpack call hides the jump button and lifts the player more than 5 units in 2
        // s. The second call shows the button again and lets the player fall back to y0.
        g.jetpack();
        Assert.False(g.skok.activeSelf);
        Host.RunFor(2f);
        Assert.True(t.position.y > y0 + 5f);
        g.jetpack();
        Assert.True(g.skok.activeSelf);
        Host.RunFor(3f);
        Assert.Equal(y0, t.position.y, 3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J6_PostojOdnawiaHPAUpadekZabija()
    {
        var (g, d) = GraczScena.Poziom();
        // 500 − 100 = 400. HP is unchanged after 4.5 s standing still, and by 6 s it has risen to
        // 403, so regeneration starts only after a pause.
        D.hpGracza(-100);
        Host.RunFor(4.5f);
        Assert.Equal("400 生命", d.hp.text);
        Host.RunFor(1.5f);
        Assert.Equal("403 生命", d.hp.text);
        // Moving forward stops regeneration: HP stays at 403 over the next second.
        HostInput.SetAxis("Vertical", 1f);
        Host.RunFor(1f);
        Assert.Equal(403, D.hpWartosc);

        // Moved far out along z, the player falls. Within 2 s HP is 0 and the same death path as
        // in J4 has run.
        g.transform.position = new Vector3(0, 1, 600);
        Host.RunFor(2f);
        Assert.Equal(0, D.hpWartosc);
        Assert.False(g.enabled);
        Assert.True(g.cameraDie.activeSelf);
    }
}

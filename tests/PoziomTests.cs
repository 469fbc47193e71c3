// J1-J6: the single-player level, from instalujDane.Start, the shop buttons and mainCharacterCtrl.
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the single-player level built by Scena.Poziom. A first start seeds coins, pistol ammo and
/// the item table from PlayerPrefs and resources; a later start keeps the saved coins; a trigger
/// coin touched by the walking player adds one coin. Each test starts with Scena.Nowa and seeds
/// PlayerPrefs and resources before building the level. It then advances frames with Host before
/// asserting, since the level's state is only in place after those frames.
/// </summary>
public class PoziomTests
{
    [Fact]
    public void J1_PierwszyStartZapisujeMonetyAmunicjeIWypelniaTabele()
    {
        Scena.Nowa();
        Scena.Zasob("szescianyDoTabeli", "c_kamien_klocek");
        Scena.Zasob("items", "1,1,1,1,1");
        // The resource lists one table cube and one item key. After start the preset count for
        // that key must be gone, while the cube gets a stored count of 5.
        PlayerPrefs.SetInt("1,1,1,1,1_count", 3);
        instalujDane d = Scena.Poziom();
        // Three frames let the start-up run before the saved values and UI texts are read.
        Host.Frames(3);

        Assert.Equal(1000, PlayerPrefs.GetInt("monety"));
        Assert.Equal("x1000", d.monety.text);
        Assert.Equal(80, PlayerPrefs.GetInt("ammoPistolet_k"));
        Assert.Equal(5, PlayerPrefs.GetInt("c_kamien_klocek_count"));
        Assert.False(PlayerPrefs.HasKey("1,1,1,1,1_count"));
        Assert.Equal("c_kamien_klocek", d.tabelaItemow2.GetChild(0).GetChild(0).GetChild(0).name);
        // Only one cube name was listed, so the second table slot is expected to exist but hold
        // nothing.
        Assert.Equal(0, d.tabelaItemow2.GetChild(1).GetChild(0).childCount);
        Assert.Equal("∞", d.ammoCount.text);
        Assert.Same(d, instalujDane.getInstance);
    }

    [Fact]
    public void J1_KolejnyStartZachowujeZapisaneMonety()
    {
        Scena.Nowa();
        PlayerPrefs.SetInt("monety", 37);
        // firstRun marks a later start, so the first-start seeding must not run. The saved 37
        // coins survive, and the missing ammoPistolet_m key confirms no ammo was written.
        PlayerPrefs.SetInt("firstRun", 1);
        instalujDane d = Scena.Poziom();
        Host.Frames(2);
        Assert.Equal("x37", d.monety.text);
        Assert.Equal(37, globalData.dane.monetyWartosc);
        Assert.False(PlayerPrefs.HasKey("ammoPistolet_m"));
    }

    [Fact]
    public void J5_MonetaDotknietaPrzezGraczaDodajeMonete()
    {
        Scena.Nowa();
        Scena.Podloga();
        mainCharacterCtrl gracz = Scena.Gracz(new Vector3(0, 1.1f, 0));
        instalujDane d = Scena.Poziom(gracz);
        GameObject moneta = Scena.Obiekt("moneta");
        moneta.transform.position = new Vector3(3, 1, 0);
        var kolizja = moneta.AddComponent<SphereCollider>();
        kolizja.isTrigger = true;
        moneta.AddComponent<zbieranieCtrl>();
        // This copy at x 50 is never reached by the walk. It checks timed removal apart from
        // pickup: it must survive the walk and vanish within about 14 more seconds.
        GameObject dalsza = Object.Instantiate(moneta, new Vector3(50, 1, 0), Quaternion.identity);
        Host.Frames(3);

        HostInput.SetAxis("Horizontal", 1f);
        // Walking right for 1.5 s carries the player from x 0 through the coin at x 3, but nowhere
        // near x 50.
        Host.RunFor(1.5f);
        HostInput.SetAxis("Horizontal", 0f);

        Assert.False(moneta);
        Assert.Equal(1001, PlayerPrefs.GetInt("monety"));
        Assert.Equal(1, PlayerPrefs.GetInt("coinsEarned"));
        Assert.Equal("x1001", d.monety.text);
        Assert.Empty(Host.Errors);
        Assert.True(dalsza);
        Host.RunFor(14f, 0.1f);
        Assert.False(dalsza);
    }
}

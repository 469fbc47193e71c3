// J45-J51: vehicles, their guns, building, pickup, character pick, ownership requests and the 2D demo in a
// Photon room; the player is put in through PhotonNetwork.Instantiate of the "gracz" prefab.
using ExitGames.Client.Photon;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builds Photon-room scenes for tests of vehicles, building, pickup, character choice, ownership
/// and a 2D demo, then drives them with pointer events, axis input and timed frames. Pokoj opens
/// the room that most tests start from. The vehicle tests add vehicles with Pojazd, run a frame,
/// and only then network-instantiate the player with Gracz. Several tests reach objects by child
/// index, so the order in which Gracz and Pojazd create children fixes which object each index
/// names. Klony gathers spawned copies by their "(Clone)" name, and each test ends by requiring
/// that no errors were logged.
/// </summary>
public static class Pojazdy
{
    /// <summary>
    /// Creates a child through Scena.Obiekt and sets whether it is active. Gracz passes false for
    /// parts that must start hidden, such as carIn, carCtrl and the airplane controls.
    /// </summary>
    static GameObject O(string n, Transform p, bool aktywny = true) { GameObject g = Scena.Obiekt(n, p); g.SetActive(aktywny); return g; }
    /// <summary>
    /// Shorthand for a new active child that carries one added component; it returns that
    /// component.
    /// </summary>
    static T D<T>(string n, Transform p) where T : Component { return O(n, p).AddComponent<T>(); }

    /// <summary>A fresh scene with a floor and the round timer, joined to a room of game type "2".</summary>
    public static void Pokoj()
    {
        Scena.Nowa();
        Scena.Podloga();
        Scena.Dodaj<InRoomRoundTimer>("timer");
        // Stores character choice "1" before the room is joined. The picker tested in J49 writes
        // to the same key.
        PlayerPrefs.SetString("wyborPostaci", "1");
        // One frame runs before the join, so the objects added above have been through a frame
        // outside any room.
        Host.Frame();
        PhotonHost.JoinOrCreateRoom("pokoj", new Hashtable { { "m", "2" } });
    }

    /// <summary>The multiplayer player prefab (its camera rig and canvas inside), network-instantiated.</summary>
    public static mainCharacterCtrlMulti Gracz(Vector3 pozycja)
    {
        // The template is built in full and registered, and only its network-instantiated copy is
        // returned. Every field below is set on the template g.
        GameObject g = Host.Prefab("gracz");
        g.tag = "Player";
        Transform t = g.transform;
        // This creation order fixes the child indices: 0 smierc, 1 model, 2 pasek, 3 bron, then
        // rig at 4 and canvas at 5. The airplane test expects child 3 to be active after boarding.
        O("smierc", t, false); O("model", t); O("pasek", t); O("bron", t, false);
        // The rig holds cam, and cam holds the camera object. So m.cam.transform.GetChild(0) in
        // the tests is kamera, which carries VehicleCamera and smoothFollow2.
        Transform cam = O("cam", O("rig", t).transform).transform;
        GameObject kamera = O("kamera", cam);
        kamera.tag = "MainCamera";
        kamera.transform.localPosition = new Vector3(0, 0.38f, -1.79f);
        Transform c = O("canvas", t).transform;
        var m = g.AddComponent<mainCharacterCtrlMulti>();
        // The player's instalujDaneMulti holds the fall limit; its level setup is J39's and stays off here.
        m.gameCtrl = g.AddComponent<instalujDaneMulti>();
        m.gameCtrl.enabled = false;
        m.hp = D<Text>("hp", c);
        m.carIn = O("carIn", c, false);
        // carIn's first child is the Text that Napis reads. The tests expect "IN" outside a
        // vehicle and "OUT" inside one.
        D<Text>("txt", m.carIn.transform);
        m.carCtrl = O("carCtrl", c, false);
        m.UIGry = O("UIGry", c);
        m.strzelanieZrobota = D<strzelanieZrobota_multi>("zRobota", c).gameObject;
        m.strzelanieZczolgu = D<strzelanieZrobota_multi>("zCzolgu", c).gameObject;
        m.strzelanieZrobota.SetActive(false); m.strzelanieZczolgu.SetActive(false);
        m.celownik = D<RectTransform>("celownik", c);
        m.joystick = O("joystick", c); m.touchpad = O("touchpad", c);
        // The robot and airplane tests expect the joystick hidden after boarding, and the tank
        // test expects it shown again after leaving.
        m.robotObjsToDisable = new[] { m.joystick, O("skok", c) };
        m.airplaneCtrls = O("samolot", c, false);
        Transform s = m.airplaneCtrls.transform;
        // Three placeholders fill indices 0 to 2 of the airplane controls. That puts dzialo at
        // index 3, where the airplane test finds the gun aimed by the plane's barrels, and f16 at
        // index 4.
        for (int i = 0; i < 3; i++) O("p" + i, s);
        D<strzelanieZrobota_multi>("dzialo", s);
        Transform f16 = O("f16", s).transform;
        // The f16 group carries its own left and right gun components.
        D<strzelanieZrobota_multi>("l", f16); D<strzelanieZrobota_multi>("p", f16);
        m.odliczanyCzas = D<Text>("czas", c);
        m.nickname = O("nick", c);
        // Three grids of four slots each, reparented into the canvas without keeping their world
        // position. The pickup test fills and reads tabelaItemow2 slot by slot.
        m.tabelaItemow = Scena.Siatka("tabela1", 4); m.tabelaItemow2 = Scena.Siatka("tabela2", 4);
        m.tabelaItemowDolna = Scena.Siatka("dolna", 4, true);
        foreach (Transform x in new[] { m.tabelaItemow, m.tabelaItemow2, m.tabelaItemowDolna }) x.SetParent(c, false);
        var cs = g.AddComponent<carSetup>();
        cs.mchcm = m;
        // carSetup gets four drive buttons under carCtrl and three flight buttons under the
        // airplane controls. The tests press accel[0] and accel[2] for the car and airplaneCtrl[0]
        // and airplaneCtrl[2] for the plane through Wcisnij.
        cs.accel = new Transform[4]; cs.airplaneCtrl = new Transform[3];
        for (int i = 0; i < 4; i++) cs.accel[i] = D<EventTrigger>("jazda" + i, m.carCtrl.transform).transform;
        for (int i = 0; i < 3; i++) cs.airplaneCtrl[i] = D<EventTrigger>("lot" + i, s).transform;
        g.AddComponent<PhotonView>();
        g.AddComponent<CharacterController>();
        m.canvas = c;
        m.cam = cam.gameObject;
        // Child 1 is model, so the renderer and animator sit there. Child 2 is pasek, which serves
        // as both the energy bar and its parent.
        m.ren = t.GetChild(1).gameObject.AddComponent<MeshRenderer>();
        m.mojAnimator = t.GetChild(1).gameObject.AddComponent<Animator>();
        m.pasekEnergii = m.pasekEnergiiParent = t.GetChild(2).gameObject;
        cam.parent.gameObject.AddComponent<RotationConstraint>();
        cam.parent.gameObject.AddComponent<Examples.Scenes.TouchpadCamera.RotateCamera>();
        kamera.AddComponent<Camera>();
        // Both follow cameras start off. The tests expect smoothFollow2 on only while a plane is
        // flown, and VehicleCamera off again after a car is left.
        kamera.AddComponent<VehicleCamera>().enabled = false;
        kamera.AddComponent<smoothFollow2>().enabled = false;
        // Speed 5 sets the walking pace the tests rely on: Idz(0.6f) moves the player about 3
        // units, which brings the player from 6 units away to the edge of a vehicle's 3-unit
        // trigger.
        m._speedMovement = 5f; m.TIME = 100; m.SCORE = 10;
        Assets.Register("gracz", g);
        // Registering under "gracz" lets PhotonNetwork.Instantiate find the template. The caller
        // gets the controller on the instance, not the one on g.
        return PhotonNetwork.Instantiate("gracz", pozycja, Quaternion.identity, 0).GetComponent<mainCharacterCtrlMulti>();
    }

    /// <summary>A room vehicle (car, robot, tank or airplane): hull, three guns with barrels, propeller, health bar.</summary>
    public static carTrigger Pojazd(string tag, Vector3 pozycja)
    {
        // The tag is also the object's name, and below it decides which collider and controller
        // the vehicle gets.
        GameObject v = Scena.Obiekt(tag, null, tag);
        v.transform.position = pozycja;
        Transform t = v.transform;
        O("kadlub", t);
        Transform dziala = O("dziala", t).transform;
        // Each of the three barrels, lufa0 to lufa2 under dziala, has a wylot child. The robot
        // test aims with robot.GetChild(2).GetChild(0), the tank test with
        // GetChild(0).GetChild(0).
        for (int i = 0; i < 3; i++) O("wylot", O("lufa" + i, dziala).transform);
        var ct = v.AddComponent<carTrigger>();
        ct.pv = v.AddComponent<PhotonView>();
        ct.sc = v.AddComponent<SphereCollider>();
        ct.sc.isTrigger = true;
        // The 3-unit trigger sphere is the boarding range. A player starting 6 units behind sees
        // carIn only after walking about 3 units.
        ct.sc.radius = 3f;
        // dziala is passed as robot, the part the gun components aim. The tests compare it with
        // each gun's own robot field.
        ct.robot = dziala;
        ct.robotParts = new GameObject[0];
        ct.pasekHP = O("pasekHP", t).transform;
        ct.mojAnimator = O("smiglo", t).AddComponent<Animator>();
        // Moving smiglo to index 2 pushes pasekHP to index 3 and leaves kadlub at 0, the child the
        // airplane test expects smoothFollow2 to follow.
        ct.mojAnimator.transform.SetSiblingIndex(2);
        // Only the robot gets a CharacterController, disabled until boarding; the robot test
        // expects it enabled while driven and disabled after leaving. The other kinds get a
        // MeshCollider, which the health test expects to be destroyed when the vehicle breaks.
        if (tag == "robot") { ct.chCtrl = v.AddComponent<CharacterController>(); ct.chCtrl.enabled = false; }
        else v.AddComponent<MeshCollider>();
        // An airplane gets airplaneCtrl with its propeller flag set, and both it and the propeller
        // animator start off; the airplane test expects both on after boarding. Every other kind
        // gets VehicleControl.
        if (tag == "airplane") { var a = v.AddComponent<airplaneCtrl>(); a.smiglo = true; a.enabled = false; ct.mojAnimator.enabled = false; }
        else v.AddComponent<VehicleControl>();
        return ct;
    }

    /// <summary>The building panel (its own room view) under a camera looking straight down at the pointer, with a
    /// bottom-bar toggle per item (count 3) whose block prefab is registered under "szesciany".</summary>
    public static tworzenieSwiataMulti Budowa(params string[] przedmioty)
    {
        Pokoj();
        GameObject k = Scena.Obiekt("kamera", null, "MainCamera");
        k.AddComponent<Camera>();
        k.transform.position = new Vector3(0, 20, 0);
        k.transform.rotation = Quaternion.Euler(90, 0, 0);
        // The camera sits 20 units up and is pitched 90 degrees, so it looks straight down. With
        // the pointer placed here, the placement test expects the first block at x 0, z 0.
        HostInput.mousePosition = new Vector3(960, 540);
        var t = Scena.Dodaj<tworzenieSwiataMulti>("ekran");
        t.gameObject.AddComponent<PhotonView>();
        t.aSource = t.gameObject.AddComponent<AudioSource>();
        t.aClips = new AudioClip[2];
        t.swiat = Scena.Obiekt("swiat").transform;
        // The rotate panel starts hidden. Placing a rotating item shows it, and confirming hides
        // it again.
        t.obrotItemu = O("obrotItemu", null, false);
        t.toggles = new Toggle[przedmioty.Length];
        for (int i = 0; i < przedmioty.Length; i++)
        {
            t.toggles[i] = Scena.Dodaj<Toggle>("slot" + i);
            // Each toggle gets c0, with tlo at index 0 and the item at index 1. The test follows
            // this path to find loadDataItemu.
            Transform c0 = O("c0", t.toggles[i].transform).transform;
            O("tlo", c0);
            GameObject item = Scena.Obiekt(przedmioty[i], c0, przedmioty[i]);
            item.AddComponent<loadDataItemu>().txt = D<Text>("ile", item.transform);
            // Each item starts with 3 in stock. Placing a block lowers its _count key, so the
            // first placement leaves 2.
            PlayerPrefs.SetInt(przedmioty[i] + "_count", 3);
            GameObject p = Scena.Zasob("szesciany", przedmioty[i], przedmioty[i]);
            // The 2.5-unit box sets the block grid. A block on the ground sits at y 1.25, half its
            // height, and one placed on top of it sits at 1.25 + 2.5 = 3.75.
            p.AddComponent<BoxCollider>().size = Vector3.one * 2.5f;
            p.AddComponent<PhotonView>();
        }
        // Selecting the first toggle makes przedmioty[0] the item that is placed until a test
        // switches toggles.
        t.toggles[0].isOn = true;
        return t;
    }

    /// <summary>
    /// A touch on the building panel with null event data: pointer down, hold for sekundy, pointer
    /// up, then 0.6 s more before the caller asserts. A hold of 0 places an item; the removal test
    /// holds for 0.55 s.
    /// </summary>
    public static void Dotknij(tworzenieSwiataMulti t, float sekundy)
    {
        t.OnPointerDown(null);
        Host.RunFor(sekundy);
        t.OnPointerUp(null);
        Host.RunFor(0.6f);
    }

    public static void Wcisnij(Transform przycisk, bool wcisniety)
    {
        var e = przycisk.GetComponent<EventTrigger>();
        // Sends a press or release, with event data built on a null EventSystem, straight to the
        // button's EventTrigger.
        if (wcisniety) e.OnPointerDown(new PointerEventData(null)); else e.OnPointerUp(new PointerEventData(null));
    }

    /// <summary>
    /// Unity names instantiated copies after their source plus "(Clone)", so this returns the
    /// spawned copies of nazwa and leaves out the source itself.
    /// </summary>
    public static GameObject[] Klony(string nazwa) { return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(Host.SceneObjects(), g => g.name == nazwa + "(Clone)")); }

    /// <summary>
    /// Reads the Text on the button's first child; for carIn that is the txt label.
    /// </summary>
    public static string Napis(GameObject przycisk) { return przycisk.transform.GetChild(0).GetComponent<Text>().text; }

    /// <summary>The player walks forward (stick up) for the given time.</summary>
    public static void Idz(float sekundy)
    {
        HostInput.SetAxis("Vertical", 1f);
        Host.RunFor(sekundy);
        HostInput.SetAxis("Vertical", 0f);
        // One more frame runs after the stick is released, before the caller continues.
        Host.Frame();
    }
}

/// <summary>
/// Each test builds its own scene, drives it through the Pojazdy helpers and ends by requiring an
/// empty error list.
/// </summary>
public class PojazdyTests
{
    [Fact]
    public void J45_GraczWsiadaDoAutaJedziePrzyciskamiIWysiada()
    {
        Pojazdy.Pokoj();
        carTrigger auto = Pojazdy.Pojazd("car", new Vector3(0, 1, 6));
        Host.Frame();
        // The player starts 6 units behind the car, outside its 3-unit trigger, so carIn starts
        // hidden. Walking 0.6 s brings the player to the trigger's edge.
        mainCharacterCtrlMulti m = Pojazdy.Gracz(new Vector3(0, 1.1f, 0));
        carSetup cs = m.GetComponent<carSetup>();
        Host.Frame();
        Assert.False(m.carIn.activeSelf);
        Pojazdy.Idz(0.6f);
        Assert.True(m.carIn.activeSelf);

        // getInToCar toggles. This first call boards: the player's client takes ownership of the
        // car's view and the trigger is disabled. A later call leaves.
        cs.getInToCar();
        Assert.Same(auto.transform, m.transform.parent);
        Assert.Same(PhotonNetwork.player, auto.pv.owner);
        Assert.False(auto.sc.enabled);
        Assert.Equal("OUT", Pojazdy.Napis(m.carIn));
        Assert.True(m.carCtrl.activeSelf);
        Assert.False(m.UIGry.activeSelf);

        // From z 6, one second on accel[0] and half a second of coasting must end between z 15.5
        // and 16.5, about 10 units of travel.
        Pojazdy.Wcisnij(cs.accel[0], true);
        Host.RunFor(1f);
        Pojazdy.Wcisnij(cs.accel[0], false);
        Host.RunFor(0.5f);
        Assert.InRange(auto.transform.position.z, 15.5f, 16.5f);
        // Half a second on accel[2] must turn the car to about 30 degrees, roughly 60 degrees per
        // second.
        Pojazdy.Wcisnij(cs.accel[2], true);
        Host.RunFor(0.5f);
        Pojazdy.Wcisnij(cs.accel[2], false);
        Assert.InRange(auto.transform.eulerAngles.y, 29f, 31f);

        // The second call leaves: the player is unparented, the trigger and CharacterController
        // come back, and the vehicle camera stays off.
        cs.getInToCar();
        Assert.Null(m.transform.parent);
        Assert.True(auto.sc.enabled);
        Assert.True(m.GetComponent<CharacterController>().enabled);
        Assert.Equal("IN", Pojazdy.Napis(m.carIn));
        Assert.True(m.UIGry.activeSelf);
        Assert.False(m.cam.transform.GetChild(0).GetComponent<VehicleCamera>().enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J45_SamolotLeciPrzyciskamiAPoWyjsciuPilotaLadujeIStaje()
    {
        Pojazdy.Pokoj();
        Scena.Obiekt("urwisko").AddComponent<BoxCollider>().size = new Vector3(20, 20, 20);
        carTrigger samolot = Pojazdy.Pojazd("airplane", new Vector3(0, 11, 6));
        airplaneCtrl a = samolot.GetComponent<airplaneCtrl>();
        Host.Frame();
        mainCharacterCtrlMulti m = Pojazdy.Gracz(new Vector3(0, 11.1f, 0));
        carSetup cs = m.GetComponent<carSetup>();
        Pojazdy.Idz(0.6f);
        cs.getInToCar();
        Assert.True(a.enabled);
        Assert.True(samolot.mojAnimator.enabled);
        Assert.True(m.airplaneCtrls.activeSelf);
        Assert.False(m.joystick.activeSelf);
        Assert.True(m.transform.GetChild(3).gameObject.activeSelf);
        // The gun at index 3 of the airplane controls must aim the plane's own dziala.
        Assert.Same(samolot.robot, m.airplaneCtrls.transform.GetChild(3).GetComponent<strzelanieZrobota_multi>().robot);
        smoothFollow2 sf = m.cam.transform.GetChild(0).GetComponent<smoothFollow2>();
        Assert.True(sf.enabled);
        Assert.Same(samolot.transform.GetChild(0), sf.target);

        // Once boarded, the plane flies on its own. Half a second takes it from z 6 to about 16,
        // some 20 units per second.
        Host.RunFor(0.5f);
        Assert.InRange(samolot.transform.position.z, 15.5f, 16.5f);
        // Half a second on airplaneCtrl[0] adds about another 20 units, to around z 36.
        Pojazdy.Wcisnij(cs.airplaneCtrl[0], true);
        Host.RunFor(0.5f);
        Pojazdy.Wcisnij(cs.airplaneCtrl[0], false);
        Assert.InRange(samolot.transform.position.z, 35.5f, 36.5f);
        // One second on airplaneCtrl[2] must turn the plane to yaw 315, 45 degrees the other way
        // from the car's turn. Its height must then be 13.5, which is 2.5 above the start height
        // of 11.
        Pojazdy.Wcisnij(cs.airplaneCtrl[2], true);
        Host.RunFor(1f);
        Pojazdy.Wcisnij(cs.airplaneCtrl[2], false);
        Assert.InRange(samolot.transform.eulerAngles.y, 314f, 316f);
        Assert.Equal(13.5f, samolot.transform.position.y, 3);

        // Leaving in mid-air switches off the propeller, the flight controls and the follow
        // camera. The plane is not stopped yet, as the later height checks show.
        cs.getInToCar();
        Assert.Null(m.transform.parent);
        Assert.False(samolot.mojAnimator.enabled);
        Assert.False(m.airplaneCtrls.activeSelf);
        Assert.False(sf.enabled);
        Host.Frame();
        Assert.True(m.carIn.activeSelf);
        // Boarding again while the plane glides down stops the glide.
        cs.getInToCar();
        float wysokosc = samolot.transform.position.y;
        Host.RunFor(1f);
        Assert.True(a.enabled);
        Assert.Equal(wysokosc, samolot.transform.position.y, 3);
        // After the pilot leaves a second time, two seconds must bring the plane down and disable
        // airplaneCtrl. It must end between heights 1.2 and 1.6 and then stay exactly in place for
        // another second.
        cs.getInToCar();
        Host.RunFor(2f);
        Assert.False(a.enabled);
        Vector3 stoi = samolot.transform.position;
        Assert.InRange(stoi.y, 1.2f, 1.6f);
        Host.RunFor(1f);
        Assert.Equal(stoi, samolot.transform.position);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J45_MaszynaBezHpWyrzucaKierowceIZnika()
    {
        Pojazdy.Pokoj();
        carTrigger auto = Pojazdy.Pojazd("car", new Vector3(0, 1, 6));
        // With hpValue 2, two hits break the car. After the first, pasekHP is at x scale 0.01 and
        // the driver is still aboard; the second ejects the driver and hides carIn.
        auto.hpValue = 2;
        Host.Frame();
        mainCharacterCtrlMulti m = Pojazdy.Gracz(new Vector3(0, 1.1f, 0));
        Pojazdy.Idz(0.6f);
        m.GetComponent<carSetup>().getInToCar();

        auto.pv.RPC("hpMaszyna", PhotonTargets.AllBuffered, System.Convert.ToByte(0));
        Assert.Equal(0.01f, auto.pasekHP.localScale.x, 4);
        Assert.Same(auto.transform, m.transform.parent);
        auto.pv.RPC("hpMaszyna", PhotonTargets.AllBuffered, System.Convert.ToByte(0));
        Assert.Null(m.transform.parent);
        Assert.Equal("IN", Pojazdy.Napis(m.carIn));
        Assert.False(m.carIn.activeSelf);
        Host.Frame();
        // A destroyed UnityEngine.Object compares equal to null, so Assert.False passes once it is
        // gone. One frame after the break the trigger is gone, and after 0.6 s the whole vehicle
        // is.
        Assert.False(auto.sc);
        Assert.Null(auto.GetComponent<MeshCollider>());
        // A hit arriving after the break changes nothing.
        auto.pv.RPC("hpMaszyna", PhotonTargets.AllBuffered, System.Convert.ToByte(0));
        Host.RunFor(0.6f);
        Assert.False(auto);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J46_RobotCelujeWMaszyneIStrzelaZLuf()
    {
        Pojazdy.Pokoj();
        carTrigger robot = Pojazdy.Pojazd("robot", new Vector3(0, 1, 6));
        // The target is tagged tank_Col and stands at (0, 5, 50). The robot's barrels and the
        // crosshair are expected to lock onto it.
        Scena.Obiekt("cel", null, "tank_Col").AddComponent<BoxCollider>().transform.position = new Vector3(0, 5, 50);
        Host.Frame();
        mainCharacterCtrlMulti m = Pojazdy.Gracz(new Vector3(0, 1.1f, 0));
        Pojazdy.Idz(0.6f);
        m.GetComponent<carSetup>().getInToCar();
        Assert.True(robot.chCtrl.enabled);
        Assert.False(m.joystick.activeSelf);
        var s = m.strzelanieZrobota.GetComponent<strzelanieZrobota_multi>();
        Assert.Same(robot.robot, s.robot);
        // Half a second of stick input moves the robot from z 6 to about 11, the same 5 units per
        // second as walking.
        Pojazdy.Idz(0.5f);
        Assert.InRange(robot.transform.position.z, 10.5f, 11.5f);

        // The muzzle of barrel 2 must point at the target within a dot product of 0.999. The
        // crosshair's screen x must match the target's projected x to two decimal places.
        Transform lufa = robot.robot.GetChild(2).GetChild(0);
        Vector3 doCelu = (new Vector3(0, 5, 50) - lufa.position).normalized;
        Assert.True(Vector3.Dot(doCelu, lufa.forward) > 0.999f);
        Vector3 ekran = Camera.main.WorldToScreenPoint(new Vector3(0, 5, 50));
        Assert.Equal(ekran.x, m.celownik.position.x, 2);
        // 0.13 s of fire must produce three bullets, each heading toward the target within a 0.99
        // dot product.
        s.strzelajZbroni();
        Host.RunFor(0.13f);
        s.przestanStrzelac();
        Host.RunFor(0.2f);
        Assert.Equal(3, Pojazdy.Klony("naboj").Length);
        foreach (GameObject g in Pojazdy.Klony("naboj")) Assert.True(Vector3.Dot(doCelu, g.transform.forward) > 0.99f);

        // Leaving disables the robot's controller, hides the gun panel and recentres the
        // crosshair.
        m.GetComponent<carSetup>().getInToCar();
        Assert.False(robot.chCtrl.enabled);
        Assert.False(m.strzelanieZrobota.activeSelf);
        Assert.Equal(Vector3.zero, m.celownik.localPosition);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J46_CzolgTrzymaCelownikIStrzelaZLufy()
    {
        Pojazdy.Pokoj();
        carTrigger czolg = Pojazdy.Pojazd("tank", new Vector3(0, 1, 6));
        Host.Frame();
        mainCharacterCtrlMulti m = Pojazdy.Gracz(new Vector3(0, 1.1f, 0));
        Pojazdy.Idz(0.6f);
        m.GetComponent<carSetup>().getInToCar();
        Host.Frame();
        // Boarding the tank, before any target exists, sets the crosshair 100 units above centre
        // and the vehicle camera distance to 20.
        Assert.Equal(new Vector3(0, 100), m.celownik.localPosition);
        Assert.Equal(20f, m.cam.GetComponentInChildren<VehicleCamera>().distance);
        // A car ahead: the barrel and the crosshair lock on it.
        Scena.Obiekt("cel", null, "car_Col").AddComponent<BoxCollider>().transform.position = new Vector3(0, 5, 50);
        Host.Frame();
        // Once the car_Col target appears, the muzzle of barrel 0 and the crosshair follow it. One
        // fire call and one frame give exactly one bullet.
        Transform lufa = czolg.robot.GetChild(0).GetChild(0);
        Assert.True(Vector3.Dot((new Vector3(0, 5, 50) - lufa.position).normalized, lufa.forward) > 0.999f);
        Assert.Equal(Camera.main.WorldToScreenPoint(new Vector3(0, 5, 50)).x, m.celownik.position.x, 2);
        var s = m.strzelanieZczolgu.GetComponent<strzelanieZrobota_multi>();
        s.strzelajZczolgu();
        Host.Frame();
        s.przestanStrzelac();
        Assert.Single(Pojazdy.Klony("naboj"));

        m.GetComponent<carSetup>().getInToCar();
        Assert.False(m.strzelanieZczolgu.activeSelf);
        Assert.True(m.joystick.activeSelf);
        Assert.Equal(Vector3.zero, m.celownik.localPosition);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J47_StawiaKlocekNaZiemiAObrotowyNaKlockuPokazujePanel()
    {
        // Two items, a plain block and a rotating door, each start with 3 in stock.
        tworzenieSwiataMulti t = Pojazdy.Budowa("c_trawa_klocek", "c_drzwi1_obrot");
        Host.Frame();
        // A zero-length touch places one block on the ground at y 1.25. The stock and the toggle's
        // label both drop to 2.
        Pojazdy.Dotknij(t, 0f);
        Assert.Equal(2, PlayerPrefs.GetInt("c_trawa_klocek_count"));
        Assert.Equal("2", t.toggles[0].GetComponentInChildren<Text>().text);
        GameObject k = Assert.Single(Pojazdy.Klony("c_trawa_klocek"));
        Assert.True(new Vector3(0, 1.25f, 0) == k.transform.position);

        // With the door selected, two touches on the same spot must leave one door on top of the
        // block at 3.75, parented to swiat. The rotate panel is shown, and the stock stays 3 until
        // the door is confirmed.
        t.toggles[0].isOn = false;
        t.toggles[1].isOn = true;
        Pojazdy.Dotknij(t, 0f);
        Pojazdy.Dotknij(t, 0f);
        Assert.Single(Pojazdy.Klony("c_drzwi1_obrot"));
        Assert.Same(t.swiat, t.stworzonyItem.transform.parent);
        Assert.True(new Vector3(0, 3.75f, 0) == t.stworzonyItem.transform.position);
        Assert.True(t.obrotItemu.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("c_drzwi1_obrot_count"));
        // globalData.dane.ldi must refer to the door toggle's loadDataItemu, reached as child 1 of
        // c0.
        Assert.Same(t.toggles[1].transform.GetChild(0).GetChild(1).GetComponent<loadDataItemu>(), globalData.dane.ldi);

        // The one rotate panel turns and confirms the chair for this builder as for the single-player one.
        obrotItemuCtrl panel = Scena.Dodaj<obrotItemuCtrl>("przyciski", t.obrotItemu.transform);
        // One turn and a confirm must leave the door at yaw 90, take one from its stock and hide
        // the panel.
        panel.obroc();
        panel.zatwierdz();
        Assert.Equal(90f, t.stworzonyItem.transform.eulerAngles.y, 3);
        Assert.Equal(2, PlayerPrefs.GetInt("c_drzwi1_obrot_count"));
        Assert.False(t.obrotItemu.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J47_PrzytrzymanieZbijaKlocekObcyBezPrzedmiotuWlasnyZPrzedmiotem()
    {
        tworzenieSwiataMulti t = Pojazdy.Budowa("c_trawa_klocek");
        GameObject item = Scena.Zasob("szescianyDoZebrania", "c_trawa_klocek", "c_trawa_klocek");
        item.AddComponent<PhotonView>();
        item.AddComponent<zbierzItem>();
        item.AddComponent<zbierzItemMulti>().enabled = false;
        PhotonHost.AddRemotePlayer("inny");
        Host.Frame();
        Pojazdy.Dotknij(t, 0f);
        GameObject wlasny = Pojazdy.Klony("c_trawa_klocek")[0], klocek = Resources.Load<GameObject>("szesciany/c_trawa_klocek");
        // obcy is a copy of the block prefab placed on top of the own block at 3.75 and given a
        // view id; inny is a copy 10 units to the side.
        GameObject obcy = Object.Instantiate(klocek, new Vector3(0, 3.75f, 0), Quaternion.identity, t.swiat);
        obcy.GetComponent<PhotonView>().viewID = 2001;
        GameObject inny = Object.Instantiate(klocek, new Vector3(10, 3.75f, 0), Quaternion.identity, t.swiat);

        // The first 0.55 s hold must remove only obcy, the top block under the pointer, and spawn
        // no pickup. inny and wlasny stay.
        Pojazdy.Dotknij(t, 0.55f);
        Assert.False(obcy);
        Assert.True(inny && wlasny);
        Assert.Null(Object.FindObjectOfType<zbierzItemMulti>());
        // A second hold must remove wlasny and leave an enabled zbierzItemMulti pickup in its
        // place at y 1.25, without the plain zbierzItem component.
        Pojazdy.Dotknij(t, 0.55f);
        Assert.False(wlasny);
        zbierzItemMulti z = Object.FindObjectOfType<zbierzItemMulti>();
        Assert.True(z.enabled);
        Assert.Null(z.GetComponent<zbierzItem>());
        Assert.True(new Vector3(0, 1.25f, 0) == z.transform.position);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J48_GraczZbieraPrzedmiotyInnegoGraczaDoTabeli()
    {
        Pojazdy.Pokoj();
        // The table icon for c_kamien_klocek has img at index 0 and the ile Text at index 1, the
        // text the test reads after pickup.
        GameObject ikona = Scena.Zasob("szescianyDoTabeli", "c_kamien_klocek", "c_kamien_klocek");
        Scena.Obiekt("img", ikona.transform);
        Scena.Dodaj<Text>("ile", ikona.transform);
        GameObject item = Scena.Zasob("szescianyDoZebrania", "c_kamien_klocek", "c_kamien_klocek");
        item.AddComponent<SphereCollider>().isTrigger = true;
        item.AddComponent<AudioSource>();
        item.AddComponent<PhotonView>();
        item.AddComponent<zbierzItemMulti>();
        PhotonPlayer inny = PhotonHost.AddRemotePlayer("inny");
        GameObject[] lezace = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Two stones lie at z 2 and z 4. One second of walking at 5 units per second passes
            // over both.
            lezace[i] = Object.Instantiate(item, new Vector3(0, 1, 2 + 2 * i), Quaternion.identity);
            lezace[i].GetComponent<PhotonView>().viewID = 2001 + i;
        }
        Host.Frame();
        mainCharacterCtrlMulti m = Pojazdy.Gracz(new Vector3(0, 1.1f, 0));
        Pojazdy.Idz(1f);
        Host.RunFor(0.2f);

        Assert.False(lezace[0] || lezace[1]);
        Assert.Equal(2, PlayerPrefs.GetInt("c_kamien_klocek_count"));
        // The first slot of tabelaItemow2 must now hold the icon, tagged with the item kind and
        // showing a count of 2.
        Transform w = m.tabelaItemow2.GetChild(0).GetChild(0).GetChild(0);
        Assert.Equal("c_kamien_klocek", w.tag);
        Assert.Equal("2", w.GetChild(1).GetComponent<Text>().text);

        // Another player's character collects nothing here; with every slot taken a new kind stays lying, uncounted.
        item.AddComponent<Rigidbody>().isKinematic = true;
        // Slots 1 to 3 each get a zajety object, so with slot 0 holding stone no slot is free for
        // a new kind.
        for (int i = 1; i < 4; i++) Scena.Obiekt("zajety", m.tabelaItemow2.GetChild(i).GetChild(0));
        // obcy lies 20 units to the side, where the other player's character is then spawned.
        // nowy, retagged as a new kind, is placed on the local player. Both copies carry the
        // kinematic Rigidbody added to item above.
        GameObject obcy = Object.Instantiate(item, new Vector3(20, 1, 0), Quaternion.identity), nowy = Object.Instantiate(item, m.transform.position, Quaternion.identity);
        obcy.GetComponent<PhotonView>().viewID = 2003;
        nowy.GetComponent<PhotonView>().viewID = 2004;
        nowy.tag = "c_drewno_klocek";
        PhotonHost.InstantiateFor(inny, "gracz", new Vector3(20, 1.1f, 0), Quaternion.identity);
        Host.RunFor(0.5f);
        // Both items must still lie there, the stone count must stay 2, no c_drewno_klocek count
        // key may exist and no c_drewno_klocek copy may be spawned.
        Assert.True(obcy && nowy);
        Assert.Equal(2, PlayerPrefs.GetInt("c_kamien_klocek_count"));
        Assert.False(PlayerPrefs.HasKey("c_drewno_klocek_count"));
        Assert.Empty(Pojazdy.Klony("c_drewno_klocek"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J49_DotknietaPostacZostajeWybrana()
    {
        Scena.Nowa();
        // Choice "2" is stored here, yet after the first frame the picker must have reset it to
        // "0".
        PlayerPrefs.SetString("wyborPostaci", "2");
        GameObject k = Scena.Obiekt("kamera", null, "MainCamera");
        k.AddComponent<Camera>();
        k.transform.position = new Vector3(0, 1, -10);
        var w = Scena.Dodaj<wyborPostaciMulti>("wybor");
        w.aSource = w.gameObject.AddComponent<AudioSource>();
        w.aSource.clip = AudioClip.Create("dostal", 44100, 1, 44100, false);
        w.wyborPostaci = Scena.Obiekt("znacznik").transform;
        for (int i = 1; i <= 3; i++)
        {
            GameObject p = Scena.Obiekt(i.ToString(), null, "Player");
            // Characters named 1 to 3 stand at x -3, 0 and 3, from 3 * i - 6.
            p.transform.position = new Vector3(3 * i - 6, 1, 0);
            p.AddComponent<BoxCollider>();
            p.AddComponent<Animator>();
        }
        Host.Frame();
        Assert.Equal("0", PlayerPrefs.GetString("wyborPostaci"));

        // Projecting character 3's position to the screen aims the touch at it. The picker must
        // store "3", move the marker to x 3, play the clip and start dostal_anim, which must
        // return to idle within 0.5 s.
        HostInput.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(3, 1, 0));
        w.OnPointerDown(null);
        Assert.Equal("3", PlayerPrefs.GetString("wyborPostaci"));
        Assert.Equal(3f, w.wyborPostaci.position.x);
        Assert.True(w.aSource.isPlaying);
        Animator a = GameObject.Find("3").GetComponent<Animator>();
        Assert.True(a.GetCurrentAnimatorStateInfo(0).IsName("dostal_anim"));
        Host.RunFor(0.5f);
        Assert.True(a.GetCurrentAnimatorStateInfo(0).IsName("idle"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J50_WlascicielOddajeWidokNaProsbeInnegoGracza()
    {
        Pojazdy.Pokoj();
        // With the ownership component in the scene, a request from the added remote player must
        // hand the locally created view over to that player.
        Scena.Dodaj<transferOwnershipPhoton>("wlasnosc");
        GameObject skrzynia = Host.Prefab("skrzynia");
        skrzynia.AddComponent<PhotonView>();
        Assets.Register("skrzynia", skrzynia);
        Host.Frame();
        PhotonView v = PhotonNetwork.Instantiate("skrzynia", Vector3.zero, Quaternion.identity, 0).GetComponent<PhotonView>();
        PhotonPlayer inny = PhotonHost.AddRemotePlayer("inny");
        PhotonHost.RequestOwnership(v, inny);
        Assert.Same(inny, v.owner);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J51_MistrzStawiaSzescSkrzynAPostac2DBiegaISkacze()
    {
        Scena.Nowa();
        GameObject box = Host.Prefab("Physics Box");
        box.AddComponent<PhotonView>();
        Assets.Register("Physics Box", box);
        Scena.Dodaj<Demo2DJumpAndRun>("demo");
        GameObject p = Scena.Obiekt("postac");
        p.AddComponent<UnityStandardAssets.Copy._2D.PlatformerCharacter2D>();
        p.AddComponent<UnityStandardAssets.Copy._2D.Platformer2DUserControl>();
        Host.Frame();
        PhotonHost.JoinOrCreateRoom("demo", null);
        // After the join, six box copies must exist, each with ownerId 0, and the sixth must stand
        // at (4.5, 3.5, 0).
        GameObject[] skrzynie = Pojazdy.Klony("Physics Box");
        Assert.Equal(6, skrzynie.Length);
        Assert.All(skrzynie, s => Assert.Equal(0, s.GetComponent<PhotonView>().ownerId));
        Assert.True(new Vector3(4.5f, 3.5f, 0) == skrzynie[5].transform.position);

        // One second of full right input must carry the character to x 9.5 to 10.5, about 10
        // units. One frame of Jump must then lift it above y 1 within 0.3 s.
        HostInput.SetAxis("Horizontal", 1f);
        Host.RunFor(1f);
        HostInput.SetAxis("Horizontal", 0f);
        Assert.InRange(p.transform.position.x, 9.5f, 10.5f);
        HostInput.SetButton("Jump", true);
        Host.Frame();
        HostInput.SetButton("Jump", false);
        Host.RunFor(0.3f);
        Assert.True(p.transform.position.y > 1f);
        Assert.Empty(Host.Errors);
    }
}

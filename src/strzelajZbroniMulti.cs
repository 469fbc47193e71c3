/*
 * Runs the local player's weapon use in a Photon multiplayer match. strzelaj picks a branch from
 * gameCtrl.nazwaWybranejBroni, starts an animation and schedules either a repeating per-shot
 * method or a single delayed throw; przestanStrzelac and koniecStrzelania later undo that. Each
 * per-shot method checks and decrements ammo stored in PlayerPrefs under "ammo<Name>_m" (magazine)
 * and, for reloadable guns, "ammo<Name>_k" (reserve), plays a sound through gameCtrl and calls
 * strzelil. strzelil raycasts from pktWystrzalu and sends Photon RPCs to whatever it hits. The
 * juzMogeStrzelac flag stays set from strzelaj until koniecStrzelania, so calling strzelaj again
 * while firing does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class strzelajZbroniMulti : MonoBehaviour {

    public GameObject[] obiektyDoRzucania;
    public Transform pktUtworzeniaBroni;
    /// <summary>
    /// Object spawned by the last rzutObiektu call; it is reset to null at the start of each throw,
    /// so it is null whenever nothing was spawned.
    /// </summary>
    private GameObject utworzonaBron;
    private Rigidbody RButworzonejBroni;
    /// <summary>
    /// True for every repeating weapon branch in strzelaj and false for the default throw branch;
    /// koniecStrzelania cancels pending invokes only when this is true.
    /// </summary>
    private bool bronReczna;
    /// <summary>
    /// True only for topor, katana and pila; strzelil then limits its raycast to 2 units instead of
    /// unlimited range.
    /// </summary>
    private bool bronTrzymanaWrece;
    /// <summary>
    /// Firing latch: strzelaj sets it, and only koniecStrzelania clears it, once the throw
    /// animation is no longer playing.
    /// </summary>
    private bool juzMogeStrzelac;

    public Transform pktWystrzalu;
    public Transform pktUtworzeniaRakiety;
    public Animator animatorGlownejPostaci;
    public Text ammoTxt;
    public instalujDaneMulti gameCtrl;
    /// <summary>
    /// Overwritten in strzelil and subtractHp with the PhotonView of the target that was hit, so
    /// after the first such hit it no longer holds the value assigned in the Inspector.
    /// </summary>
    public PhotonView pv;
    public GameObject krew;
    /// <summary>
    /// Scratch slot holding the ancestor that strzelil climbs to, which subtractHp then reads.
    /// </summary>
    private Transform getParent;

    /// <summary>
    /// Metoda strzelająca odtwarzana lokalnie.
    /// </summary>
    public void strzelaj()
    {
        switch (gameCtrl.nazwaWybranejBroni) // wybierana jest nazwa broni, która jest aktualnie wybrana
        {
            case "pistolet":
                // Without this latch, a second call while firing would start a second
                // InvokeRepeating and double the shot rate and ammo use.
                if(juzMogeStrzelac == false){

                    juzMogeStrzelac = true;
                    bronReczna = true;
                    bronTrzymanaWrece = false;
                    animatorGlownejPostaci.Play("pistolet_anim");

                    // The first shot comes after 0.07 s and then one every 0.767 s until
                    // koniecStrzelania cancels it; within the first 3 s that gives shots at 0.07,
                    // 0.837, 1.604 and 2.371 s, four in all.
                    InvokeRepeating("dzwiekPistoletu",0.07f,0.767f);
                    
                    animatorGlownejPostaci.SetBool("strzela",true);
                }
            break;

            case "shotgun":
                if(juzMogeStrzelac == false){

                    juzMogeStrzelac = true;
                    bronReczna = true;
                    bronTrzymanaWrece = false;
                    animatorGlownejPostaci.Play("shotgun_anim");

                    InvokeRepeating("dzwiekShotguna",0.07f,0.4f);

                    animatorGlownejPostaci.SetBool("strzela",true);
                }
            break;

            case "m16":
                if(juzMogeStrzelac == false){

                    juzMogeStrzelac = true;
                    bronReczna = true;
                    bronTrzymanaWrece = false;
                    animatorGlownejPostaci.Play("minigun_anim");

                    InvokeRepeating("dzwiekM16",0.07f,0.783f);

                    animatorGlownejPostaci.SetBool("strzela",true);
                }
            break;

            case "minigun":
                if(juzMogeStrzelac == false){

                    juzMogeStrzelac = true;
                    bronReczna = true;
                    bronTrzymanaWrece = false;
                    animatorGlownejPostaci.Play("minigun_anim");

                    // The minigun, tesla, melee and flamethrower loops fire their first tick
                    // immediately (0.0 s delay).
                    InvokeRepeating("dzwiekMinigun",0.0f,1.4f);

                    animatorGlownejPostaci.SetBool("strzela",true);
                }
            break;

            case "tesla":
                if(juzMogeStrzelac == false){

                    juzMogeStrzelac = true;
                    bronReczna = true;
                    bronTrzymanaWrece = false;
                    animatorGlownejPostaci.Play("pistolet_anim");

                    InvokeRepeating("dzwiekTesla",0.0f,1.04f);

                    animatorGlownejPostaci.SetBool("strzela",true);
                }
            break;

            case "topor":
                if(juzMogeStrzelac == false){

                    juzMogeStrzelac = true;
                    bronReczna = true;
                    // Melee weapons set bronTrzymanaWrece, so their shots reach only 2 units, and
                    // their per-shot methods spend no ammo.
                    bronTrzymanaWrece = true;
                    animatorGlownejPostaci.Play("rzut_anim");

                    InvokeRepeating("dzwiekTopor",0.0f,1.04f);
                    
                    animatorGlownejPostaci.SetBool("strzela",true);
                }
            break;

            case "katana":
                if(juzMogeStrzelac == false){

                    juzMogeStrzelac = true;
                    bronReczna = true;
                    bronTrzymanaWrece = true;
                    animatorGlownejPostaci.Play("rzut_anim");

                    InvokeRepeating("dzwiekKatana",0.0f,1.04f);

                    animatorGlownejPostaci.SetBool("strzela",true);
                }
            break;

            case "pila":
                if(juzMogeStrzelac == false){

                    juzMogeStrzelac = true;
                    bronReczna = true;
                    bronTrzymanaWrece = true;
                    animatorGlownejPostaci.Play("rzut_anim");

                    InvokeRepeating("dzwiekPila",0.0f,1.04f);
                    animatorGlownejPostaci.SetBool("strzela",true);
                }
            break;

            case "miotacz":
                if(juzMogeStrzelac == false){

                    juzMogeStrzelac = true;
                    bronReczna = true;
                    bronTrzymanaWrece = false;
                    animatorGlownejPostaci.Play("minigun_anim");

                    InvokeRepeating("dzwiekMiotacz",0.0f,0.5f);
                    
                    animatorGlownejPostaci.SetBool("strzela",true);
                }
            break;

            // Throwables and the bazooka take this branch: a single Invoke of rzutObiektu instead
            // of a repeating loop, and bronReczna false so koniecStrzelania will not call
            // CancelInvoke.
            default: ///jeżeli broń nie jest jedną z powyższych tych case'ów
                if(juzMogeStrzelac == false){

                    juzMogeStrzelac = true;
                    bronReczna = false;
                    bronTrzymanaWrece = false;

                    // This branch tests globalData.dane.nazwaAktualnejBroni, not the
                    // gameCtrl.nazwaWybranejBroni value the switch used.
                    if(globalData.dane.nazwaAktualnejBroni == "bazooka"){
                        animatorGlownejPostaci.Play("shotgun_anim");
                    }else{
                        animatorGlownejPostaci.Play("rzut_anim");
                        animatorGlownejPostaci.SetBool("rzut",true);
                        // Non-bazooka throws play sound 6 straight away; the bazooka's sound 10
                        // plays in rzutObiektu, and only if it has ammo.
                        gameCtrl.wlaczDzwiek(6);
                    }

                    if(globalData.dane.nazwaAktualnejBroni == "bazooka"){
                        // The spawn runs 0.3 s (bazooka) or 0.5 s (others) after the animation
                        // starts.
                        Invoke("rzutObiektu",0.3f);
                    }else
                        Invoke("rzutObiektu",0.5f);
                    

                    animatorGlownejPostaci.SetBool("strzela",true);
                }
            break;
        }//zamyk sekcji switch
              
    }

    /// <summary>
    /// Stop followed by Play restarts the particle system from the beginning on each shot, even if
    /// the previous burst is still playing.
    /// </summary>
    void wlaczEfektOgnia(){
        globalData.dane.efektBroni.Stop();
        globalData.dane.efektBroni.Play();
    }
    /// <summary>
    /// Reached when input is released, when a per-shot method finds the magazine empty, and at the
    /// end of rzutObiektu. Every repeating interval in strzelaj is at least 0.4 s, so the 0.15 s
    /// cleanup lands before another tick can call this again.
    /// </summary>
    public void przestanStrzelac(){
        animatorGlownejPostaci.SetBool("strzela",false);
        // Sound is stopped 0.47 s later through gameCtrl, except for the bazooka.
        if(globalData.dane.nazwaAktualnejBroni != "bazooka")
            gameCtrl.Invoke("zatrzymajDzwiek",0.47f);

        if(globalData.dane.efektBroni != null)
        {
           globalData.dane.efektBroni.Stop();
           // Clear removes particles already emitted, not just further emission.
           globalData.dane.efektBroni.Clear();
        }
        
       Invoke("koniecStrzelania",0.15f);
    }

    void koniecStrzelania(){
        if(bronReczna){
            // With no arguments this cancels every pending Invoke and InvokeRepeating on this
            // component, which ends the per-shot loop started in strzelaj.
            CancelInvoke();
           if(globalData.dane.efektBroni != null){
            globalData.dane.efektBroni.Stop();
           }

            animatorGlownejPostaci.SetBool("strzela",false);
        }
        // The latch stays set while the throw animation is still playing, so a new throw cannot
        // start mid-animation; it is checked again every 0.15 s until the animation has ended.
        if(!animatorGlownejPostaci.GetCurrentAnimatorStateInfo(0).IsName("rzut_anim")){
            juzMogeStrzelac = false;
        }else{
            Invoke("koniecStrzelania",0.15f);
        }
    }

    /// <summary>
    /// Per-shot step for the pistol. With a loaded magazine it fires. With an empty magazine but
    /// ammo in reserve it reloads and stops, so the player must start firing again. With both empty
    /// it just stops.
    /// </summary>
    void dzwiekPistoletu(){
        if(PlayerPrefs.GetInt("ammoPistolet_m") > 0) // czy stan amunicji jest większy niż 0
        {
            aktualnijAmmoBroni("Pistolet");
            gameCtrl.wlaczDzwiek(1);
            wlaczEfektOgnia();
            strzelil();
        }
        else
            if(PlayerPrefs.GetInt("ammoPistolet_k") > 0) // czy stan amunicji jest większy niż 0
            {
                // Reload sizes differ per weapon: Pistolet 20, Shotgun 7, M16 30, Minigun 100.
                przeladujAmmo("Pistolet", 20); // przeładowanie broni
                przestanStrzelac();
            }
            else{
                przestanStrzelac();
            }
    }

    void dzwiekShotguna(){
        if(PlayerPrefs.GetInt("ammoShotgun_m") > 0) // czy stan amunicji jest większy niż 0
        {
            aktualnijAmmoBroni("Shotgun");
            gameCtrl.wlaczDzwiek(2);
            wlaczEfektOgnia();
            strzelil();
        }
        else
            if(PlayerPrefs.GetInt("ammoShotgun_k") > 0) // czy stan amunicji jest większy niż 0
            {
                przeladujAmmo("Shotgun", 7); // przeładowanie broni
                przestanStrzelac();
            }
            else{
                przestanStrzelac();
            }
    }

    void dzwiekM16(){
        if(PlayerPrefs.GetInt("ammoM16_m") > 0) // czy stan amunicji jest większy niż 0
        {
            aktualnijAmmoBroni("M16");
            gameCtrl.wlaczDzwiek(3);
            wlaczEfektOgnia();
            strzelil();
        }
        else
            if(PlayerPrefs.GetInt("ammoM16_k") > 0) // czy stan amunicji jest większy niż 0
            {
                przeladujAmmo("M16", 30); // przeładowanie broni. Odpowiednio amunicja broni M16
                przestanStrzelac();
            }
            else{
                przestanStrzelac();
            }
    }

    /// <summary>
    /// Each minigun tick can spend several rounds at once (see aktualnijAmmoBroni), so the magazine
    /// can go below zero before this check fails.
    /// </summary>
    void dzwiekMinigun(){  
        if(PlayerPrefs.GetInt("ammoMinigun_m") > 0) // czy stan amunicji jest większy niż 0
        {
            aktualnijAmmoBroni("Minigun");
            gameCtrl.wlaczDzwiek(4);

            wlaczEfektOgnia();
            strzelil();
        }
        else
        if(PlayerPrefs.GetInt("ammoMinigun_k") > 0) // czy stan amunicji jest większy niż 0
        {
            przestanStrzelac();
            przeladujAmmo("Minigun", 100); // przeładowanie broni. Odpowiednio amunicja broni Minigun
        }   
        else{
            przestanStrzelac();
        }
    }

    /// <summary>
    /// Tesla and Miotacz have no reserve or reload: an empty magazine only stops firing, and
    /// aktualnijAmmo shows the magazine count alone.
    /// </summary>
    void dzwiekTesla(){
        if(PlayerPrefs.GetInt("ammoTesla_m") > 0) // czy stan amunicji jest większy niż 0
        {
            aktualnijAmmo("Tesla");
            gameCtrl.wlaczDzwiek(5);

            wlaczEfektOgnia();
            strzelil();
        }
        else{
            przestanStrzelac();
        }
    }

    void dzwiekMiotacz(){
        if(PlayerPrefs.GetInt("ammoMiotacz_m") > 0) // czy stan amunicji jest większy niż 0
        {
            aktualnijAmmo("Miotacz");
            gameCtrl.wlaczDzwiek(7);

            wlaczEfektOgnia();
            strzelil();
        }
        else{
            przestanStrzelac();
        }
    }

    /// <summary>
    /// Melee ticks spend no ammo; they play a sound and make a 2-unit raycast every 1.04 s.
    /// </summary>
    void dzwiekTopor(){
        gameCtrl.wlaczDzwiek(6);
        strzelil();
    }

    void dzwiekKatana(){
        gameCtrl.wlaczDzwiek(6);
        strzelil();
    }

    void dzwiekPila(){
        gameCtrl.wlaczDzwiek(8);
        strzelil();
    }

    /// <summary>
    /// Rzut obiektu. Obiekt jest spawnowany w sieci.
    /// </summary>
    void rzutObiektu(){
        // Each throwable spawns only with magazine ammo above 0; otherwise utworzonaBron stays
        // null and nothing is pushed below.
        utworzonaBron = null;
        if(gameCtrl.nazwaWybranejBroni == "noz"){
            if(PlayerPrefs.GetInt("ammoNoz_m") > 0) // czy stan amunicji jest większy niż 0
            {
                // The knife takes the spawn point's rotation; the other throwables keep the
                // identity rotation.
                utworzonaBron = PhotonNetwork.Instantiate("bronie/noz", pktUtworzeniaBroni.position, Quaternion.identity,0);
                utworzonaBron.transform.rotation = pktUtworzeniaBroni.rotation;
                aktualnijAmmo("Noz");
            }
        }else
        if(gameCtrl.nazwaWybranejBroni == "granat"){
            if(PlayerPrefs.GetInt("ammoGranat_m") > 0) // czy stan amunicji jest większy niż 0
            {
                utworzonaBron = PhotonNetwork.Instantiate("bronie/granat", pktUtworzeniaBroni.position, Quaternion.identity,0);
                aktualnijAmmo("Granat");
                // The multi flag is set on the obiektRzucany of granat, koktajl, trucizna, c4 and
                // the bazooka round, but not on the knife.
                utworzonaBron.GetComponent<obiektRzucany>().multi = true;
            }
        }
        else if(gameCtrl.nazwaWybranejBroni == "koktajl"){ 
            if(PlayerPrefs.GetInt("ammoKoktajl_m") > 0) // czy stan amunicji jest większy niż 0
            {
                utworzonaBron = PhotonNetwork.Instantiate("bronie/koktajl", pktUtworzeniaBroni.position, Quaternion.identity,0);
                aktualnijAmmo("Koktajl");
                utworzonaBron.GetComponent<obiektRzucany>().multi = true;
            }
        }else if(gameCtrl.nazwaWybranejBroni == "trucizna"){        
            if(PlayerPrefs.GetInt("ammoTrucizna_m") > 0) // czy stan amunicji jest większy niż 0
            {
                utworzonaBron = PhotonNetwork.Instantiate("bronie/trucizna", pktUtworzeniaBroni.position, Quaternion.identity,0);
                aktualnijAmmo("Trucizna");
                utworzonaBron.GetComponent<obiektRzucany>().multi = true;
            }
        }else if(gameCtrl.nazwaWybranejBroni == "c4"){
            if(PlayerPrefs.GetInt("ammoC4_m") > 0) // czy stan amunicji jest większy niż 0
            {
                utworzonaBron = PhotonNetwork.Instantiate("bronie/c4", pktUtworzeniaBroni.position, Quaternion.identity,0);
                aktualnijAmmo("C4");
                utworzonaBron.GetComponent<obiektRzucany>().multi = true;
            }
        }
        else if(gameCtrl.nazwaWybranejBroni == "bazooka"){
            if(PlayerPrefs.GetInt("ammoBazooka_m") > 0)
            {
                gameCtrl.wlaczDzwiek(10);
                // The rocket spawns at pktUtworzeniaRakiety but takes its rotation and push
                // direction from pktUtworzeniaBroni, with a force of 6000, six times the 1000
                // given to thrown objects.
                utworzonaBron = PhotonNetwork.Instantiate("bronie/nabojBazooki", pktUtworzeniaRakiety.position, Quaternion.identity,0);
                utworzonaBron.transform.rotation = pktUtworzeniaBroni.rotation;
                RButworzonejBroni = utworzonaBron.GetComponent<Rigidbody>();
    
                RButworzonejBroni.AddForce(pktUtworzeniaBroni.transform.TransformDirection(Vector3.forward) * 6000);

                aktualnijAmmo("Bazooka"); //zmniejszenie ilości amunicji bazookowej
                utworzonaBron.GetComponent<obiektRzucany>().multi = true; // włączona możliwość sprawdzania broni

                przestanStrzelac();
                // Returning here keeps the shared push below from adding a second force of 1000 to
                // the rocket.
                return;
            }
        }

        // Reached by every non-bazooka throw and by a bazooka with an empty magazine; in both
        // cases firing is stopped.
        animatorGlownejPostaci.SetBool("rzut",false); //stop animacja rzucania
        if(utworzonaBron != null){
            RButworzonejBroni = utworzonaBron.GetComponent<Rigidbody>();
            RButworzonejBroni.AddForce(pktUtworzeniaBroni.transform.TransformDirection(Vector3.forward) * 1000);
        }
        przestanStrzelac();
    }

    /// <summary>
    /// Resolves one shot. The ray runs along pktWystrzalu's forward axis, with unlimited range for
    /// guns and 2 units for melee. The Raycast return value is ignored, and hit.collider stays null
    /// when nothing is hit.
    /// </summary>
    void strzelil(){

        RaycastHit hit;
        float distance = Mathf.Infinity;

        if(bronTrzymanaWrece)
            distance = 2;
        
        Physics.Raycast(pktWystrzalu.transform.position,pktWystrzalu.transform.TransformDirection(Vector3.forward),out hit,distance);

        if(hit.collider != null){ // czy promień coś trafił

            if(hit.collider.tag == "przeciwnik"){

                // Climbs from the collider's parent to the first ancestor that has enemyCtrl; this
                // requires such an ancestor to exist.
                Transform doZebyDojsc = hit.transform.parent;

                while(doZebyDojsc.GetComponent<enemyCtrl>() == null){
                    doZebyDojsc = doZebyDojsc.parent;
                }
                 
                enemyCtrl ene = doZebyDojsc.GetComponent<enemyCtrl>();
                // Flamethrower hits only send the RPC, with no ownership transfer and no blood
                // effect.
                if(globalData.dane.nazwaAktualnejBroni == "miotacz"){
            
                    // AllBuffered sends the RPC to every client and keeps it buffered for players
                    // who join later.
                    ene.pv.RPC("atakowany",PhotonTargets.AllBuffered);
                    return;
                }else
                {
                    // The shooter takes ownership of the enemy's PhotonView before spawning blood
                    // and sending the hit RPC.
                    if(ene.pv.owner != PhotonNetwork.player){
                        ene.pv.TransferOwnership(PhotonNetwork.player);
                    }                    

                    PhotonNetwork.Instantiate("krew",hit.point,Quaternion.identity,0);
                    ene.pv.RPC("atakowany",PhotonTargets.AllBuffered);
                }

                   
            }else 
                if(hit.collider.tag == "Player"){
                    pv = hit.collider.GetComponent<PhotonView>();
                    // Only the hit player's owner receives this RPC, along with the shooter's
                    // player ID.
                    pv.RPC("graczDostalOdInnegoGracza",pv.photonView.owner,PhotonNetwork.player.ID); // funkcja RPC w skrypcie PlayerCtrl
                    PhotonNetwork.Instantiate("krew",hit.point,Quaternion.identity,0);
                    hit = new RaycastHit();
                }else if(hit.collider.tag == "maszyna"){
                    // Robots, cars and tanks each climb from the collider's parent to the first
                    // ancestor with the matching tag, which must exist; airplanes use the
                    // collider's own transform.
                    this.getParent = hit.collider.transform.parent;
                    while(this.getParent.tag != "robot"){
                        this.getParent = this.getParent.parent;
                    }
                    this.subtractHp(hit);
            }else if(hit.collider.tag == "car_Col"){
                    this.getParent = hit.collider.transform.parent;
                    while(this.getParent.tag != "car"){
                        this.getParent = this.getParent.parent;
                    }
                    this.subtractHp(hit);
            }else if(hit.collider.tag == "tank_Col"){
                    this.getParent = hit.collider.transform.parent;
                    while(this.getParent.tag != "tank"){
                        this.getParent = this.getParent.parent;
                    }
                    this.subtractHp(hit);
            }else if(hit.collider.tag == "airplane"){
                    this.getParent = hit.collider.transform;
                    pv = this.getParent.GetComponent<PhotonView>();
                    // Every machine hit sends hpMaszyna with the byte 0 and spawns sparks at the
                    // hit point.
                    pv.RPC("hpMaszyna",PhotonTargets.AllBuffered,System.Convert.ToByte(0));
                    PhotonNetwork.Instantiate("iskry",hit.point,Quaternion.identity,0);
                    hit = new RaycastHit();
            }
        }
    }

    /// <summary>
    /// Shared hit handler for robot, car and tank hits. It reads getParent, which strzelil has just
    /// set, so it must run right after that climb.
    /// </summary>
    void subtractHp(RaycastHit hit){
        pv = this.getParent.GetComponent<PhotonView>();
        pv.RPC("hpMaszyna",PhotonTargets.AllBuffered,System.Convert.ToByte(0));
        PhotonNetwork.Instantiate("iskry",hit.point,Quaternion.identity,0);
        hit = new RaycastHit();
    }

    /// <summary>
    /// Spends one round and shows the magazine count alone; used by Tesla, Miotacz and all
    /// throwables.
    /// </summary>
    void aktualnijAmmo(string bron){
        int ammo = PlayerPrefs.GetInt("ammo"+bron+"_m");
        ammo--; // odejmij jedną sztukę amunicji za każdy strzał
        PlayerPrefs.SetInt("ammo"+bron+"_m",ammo);

        ammoTxt.text = ammo.ToString();
    }
    /// <summary>
    /// Used by reloadable guns; the text shows "magazine/reserve".
    /// </summary>
    void aktualnijAmmoBroni(string bron){
        int ammo = PlayerPrefs.GetInt("ammo"+bron+"_m");
        // The int overload of Random.Range excludes its maximum, so each minigun tick spends 2 to
        // 9 rounds; a magazine of 3 can end at -6 at worst, which the next tick treats as empty.
        if(bron == "Minigun")
            ammo -= UnityEngine.Random.Range(2,10); // dodatkowy odpowiedzialny za minigun (więcej pocisków użytych)
        else
            ammo--; // odejmij jedną sztukę amunicji za każdy strzał

        PlayerPrefs.SetInt("ammo"+bron+"_m",ammo);

        ammoTxt.text = ammo.ToString() + "/" + PlayerPrefs.GetInt("ammo"+bron+"_k").ToString();
    }

    /// <summary>
    /// Tops the magazine up to ileDodac with what the reserve holds: with a reserve of 5 and a
    /// pistol reload of 20, the reserve ends at 0 and the magazine at 5. Leftover magazine rounds
    /// stay; an overdrawn (negative) magazine counts as empty.
    /// </summary>
    void przeladujAmmo(string bron, int ileDodac){
        // The per-shot methods call this only when the magazine is at most 0, so zostalo is 0 for
        // them. Example: M16 with 45 in reserve: min(30 - 0, 45) = 30, so the magazine becomes 30
        // and the reserve 15.
        gameCtrl.wlaczDzwiek(13);
        int amountFromMemo = PlayerPrefs.GetInt("ammo"+bron+"_k");
        int zostalo = System.Math.Max(PlayerPrefs.GetInt("ammo"+bron+"_m"), 0);
        ileDodac = System.Math.Min(ileDodac - zostalo, amountFromMemo);
        amountFromMemo-= ileDodac;
        PlayerPrefs.SetInt("ammo"+bron+"_k",amountFromMemo);

        PlayerPrefs.SetInt("ammo"+bron+"_m",zostalo + ileDodac);
        // The magazine count is read back from PlayerPrefs after being written.
        ammoTxt.text = PlayerPrefs.GetInt("ammo"+bron+"_m").ToString() + "/" + amountFromMemo.ToString();
    }


}

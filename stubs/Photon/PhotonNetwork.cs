// Stand-in for Photon PUN (classic) PhotonNetwork, Room, PhotonPlayer, PhotonTargets and ConnectionState,
// written from PUN's public manual. One process is one world for every player: the state lives in
// StandIn.PhotonHost, which the host uses to join a room and add remote players.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using StandIn;
using UnityEngine;

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public static class PhotonNetwork
{
    /// <summary>View IDs of a player run from ID * MAX_VIEW_IDS + 1; scene and room views use 1..999.</summary>
    public const int MAX_VIEW_IDS = 1000;

    public static PhotonPlayer player { get { return PhotonHost.local; } }
    public static PhotonPlayer[] playerList
    {
        get { return PhotonHost.room == null ? new[] { PhotonHost.local } : PhotonHost.players.OrderBy(p => p.ID).ToArray(); }
    }
    public static string playerName { get { return PhotonHost.local.name; } set { PhotonHost.local.name = value; } }
    public static Room room { get { return PhotonHost.room; } }
    public static bool inRoom { get { return PhotonHost.room != null; } }
    public static ConnectionState connectionState { get { return PhotonHost.state; } }
    public static bool isMasterClient { get { return PhotonHost.room != null && PhotonHost.masterId == PhotonHost.local.ID; } }
    /// <summary>The room's shared clock in seconds (the stand-in's unscaled time).</summary>
    public static double time { get { return Time.unscaledTime; } }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        return Instantiate(prefabName, position, rotation, group, null);
    }

    /// <summary>Loads the prefab through Resources, clones it and gives each PhotonView a new viewID owned by the local player.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!inRoom)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionState: " + connectionState);
            return null;
        }
        return NetworkInstantiate(prefabName, position, rotation, player.ID);
    }

    /// <summary>Instantiates a room object (views owned by the room, ownerId 0); only the master client may.</summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!inRoom)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client should be in a room.");
            return null;
        }
        if (!isMasterClient)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room.");
            return null;
        }
        return NetworkInstantiate(prefabName, position, rotation, 0);
    }

    internal static GameObject NetworkInstantiate(string prefabName, Vector3 position, Quaternion rotation, int ownerId)
    {
        Object loaded = Resources.Load(prefabName);
        GameObject prefab = loaded as GameObject ?? (loaded as Component)?.gameObject;
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        PhotonView[] sources = prefab.GetComponentsInChildren<PhotonView>(true);
        if (sources.Length == 0) Debug.LogWarning("PhotonNetwork.Instantiate: prefab '" + prefabName + "' has no PhotonView; it is instantiated without network identity.");
        HashSet<PhotonView> savedSources = PhotonHost.instantiatingSources;
        int savedOwner = PhotonHost.instantiatingOwner;
        PhotonHost.instantiatingSources = new HashSet<PhotonView>(sources);
        PhotonHost.instantiatingOwner = ownerId;
        try { return (GameObject)Object.Instantiate(prefab, position, rotation); }
        finally { PhotonHost.instantiatingSources = savedSources; PhotonHost.instantiatingOwner = savedOwner; }
    }

    /// <summary>Network-destroys the object of the view: allowed for its owner (or the master client for room objects
    /// and objects of players who left).</summary>
    public static void Destroy(PhotonView targetView)
    {
        if (targetView) Destroy(targetView.gameObject);
        else Debug.LogError("Destroy(targetPhotonView) failed, cause targetPhotonView is null.");
    }

    public static void Destroy(GameObject targetGo)
    {
        if (!targetGo) { Debug.LogError("Destroy(targetGo) failed, cause targetGo is null."); return; }
        PhotonView view = targetGo.GetComponent<PhotonView>();
        if (view == null)
        {
            Debug.LogWarning("PhotonNetwork.Destroy: '" + targetGo.name + "' has no PhotonView; destroyed locally.");
            Object.Destroy(targetGo);
            return;
        }
        if (inRoom && !view.isMine && !(isMasterClient && view.owner == null))
        {
            Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + view);
            return;
        }
        Object.Destroy(targetGo);
    }

    public static bool LeaveRoom()
    {
        if (PhotonHost.room == null) return false;
        PhotonHost.room = null;
        PhotonHost.players.Clear();
        PhotonHost.masterId = 0;
        PhotonHost.local.ID = -1;
        return true;
    }

    public static void Disconnect()
    {
        LeaveRoom();
        PhotonHost.state = ConnectionState.Disconnected;
    }
}

public class Room
{
    internal Room(string name, Hashtable props) { this.name = name; customProperties = props; }

    public string name { get; private set; }
    /// <summary>The room's own table of custom properties (changes to it stay local until SetCustomProperties).</summary>
    public Hashtable customProperties { get; private set; }
    public int playerCount { get { return PhotonHost.players.Count; } }

    /// <summary>Merges the properties (null removes a key), then sends OnPhotonCustomRoomPropertiesChanged(changed) to every script.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        Hashtable changed;
        if (!PhotonHost.Merge(customProperties, propertiesToSet, expectedValues, out changed)) return;
        if (ReferenceEquals(PhotonHost.room, this)) PhotonHost.SendToAll("OnPhotonCustomRoomPropertiesChanged", changed);
    }

    public override string ToString() { return "Room: '" + name + "' " + playerCount + " players, props:" + customProperties; }
}

public class PhotonPlayer
{
    public readonly bool isLocal;

    internal PhotonPlayer(int id, string name, bool isLocal)
    {
        ID = id;
        this.name = name;
        this.isLocal = isLocal;
        customProperties = new Hashtable();
    }

    public int ID { get; internal set; }
    public string name { get; set; }
    public Hashtable customProperties { get; private set; }
    public bool isMasterClient { get { return PhotonHost.room != null && PhotonHost.masterId == ID; } }

    /// <summary>Merges the properties into this player's (null removes a key).</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        Hashtable changed;
        PhotonHost.Merge(customProperties, propertiesToSet, expectedValues, out changed);
    }

    /// <summary>The player of the room with this ID, or null.</summary>
    public static PhotonPlayer Find(int ID) { return PhotonHost.FindPlayer(ID); }

    public override string ToString() { return "#" + ID.ToString("00") + " '" + name + "'" + (isMasterClient ? "(master)" : ""); }
}

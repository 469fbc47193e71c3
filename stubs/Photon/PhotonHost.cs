// Host side of the Photon PUN stand-in (not PUN API): the state of the one world that every player shares,
// and the calls by which the host (the example and the tests) joins a room, adds remote players and feeds
// the state that remote owners send. One process holds every player, so an RPC runs once and a view that
// is not the local player's reads what its owner last wrote.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

namespace StandIn
{
    public static class PhotonHost
    {
        internal static PhotonPlayer local;
        internal static Room room;
        internal static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
        internal static int masterId;
        internal static int nextActor;
        internal static ConnectionState state;
        internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
        static readonly Dictionary<int, int> lastSubId = new Dictionary<int, int>();
        // Views of the prefab being network-instantiated, with the owner their clones get.
        internal static HashSet<PhotonView> instantiatingSources;
        internal static int instantiatingOwner;

        static PhotonHost()
        {
            ResetState();
            Host.OnReset += ResetState;
            Host.OnFrameEnd += Serialize;
        }

        static void ResetState()
        {
            local = new PhotonPlayer(-1, "", true);
            room = null;
            players.Clear();
            masterId = 0;
            nextActor = 1;
            state = ConnectionState.Disconnected;
            views.Clear();
            lastSubId.Clear();
            instantiatingSources = null;
        }

        // ---- host API ----

        /// <summary>Connects and makes the local player (ID 1, master client, named PhotonNetwork.playerName) join the
        /// room with these custom properties (such as "m", the game type); sends OnJoinedRoom to every script.</summary>
        public static Room JoinOrCreateRoom(string name, Hashtable customProperties)
        {
            if (room != null) PhotonNetwork.LeaveRoom();
            state = ConnectionState.Connected;
            var props = new Hashtable();
            if (customProperties != null) foreach (KeyValuePair<object, object> kv in customProperties) props[kv.Key] = kv.Value;
            room = new Room(name, props);
            players.Clear();
            nextActor = 1;
            local.ID = nextActor++;
            players.Add(local);
            masterId = local.ID;
            SendToAll("OnJoinedRoom", null);
            return room;
        }

        /// <summary>A remote player (next ID) joins the room.</summary>
        public static PhotonPlayer AddRemotePlayer(string name)
        {
            if (room == null) throw new InvalidOperationException("AddRemotePlayer: no room joined (call JoinOrCreateRoom first).");
            var p = new PhotonPlayer(nextActor++, name, false);
            players.Add(p);
            return p;
        }

        /// <summary>A remote player's PhotonNetwork.Instantiate arrives: the prefab (loaded through Resources) is cloned
        /// here with each PhotonView owned by that player.</summary>
        public static GameObject InstantiateFor(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
        {
            return PhotonNetwork.NetworkInstantiate(prefabName, position, rotation, owner.ID);
        }

        /// <summary>A player asks for a view whose ownership is transferred on request: sends
        /// OnOwnershipRequest(object[] { view, requestingPlayer }) to every script, as PUN does on the owner's client.</summary>
        public static void RequestOwnership(PhotonView view, PhotonPlayer requestingPlayer)
        {
            SendToAll("OnOwnershipRequest", new object[] { view, requestingPlayer });
        }

        /// <summary>Values a remote owner sent for its view: OnPhotonSerializeView reads them each frame while the view is not mine.</summary>
        public static void Receive(PhotonView view, params object[] values) { view.lastWritten = values; }

        /// <summary>The values last written for the view by OnPhotonSerializeView (what was sent to the others), or null.</summary>
        public static object[] LastWritten(PhotonView view) { return view.lastWritten; }

        // ---- shared helpers ----

        internal static PhotonPlayer FindPlayer(int id)
        {
            if (room == null) return local.ID == id ? local : null;
            return players.FirstOrDefault(p => p.ID == id);
        }

        internal static int AllocateViewID(int ownerId)
        {
            int sub;
            lastSubId.TryGetValue(ownerId, out sub);
            for (int n = 0; n < PhotonNetwork.MAX_VIEW_IDS - 1; n++)
            {
                sub = sub % (PhotonNetwork.MAX_VIEW_IDS - 1) + 1;
                int id = ownerId * PhotonNetwork.MAX_VIEW_IDS + sub;
                PhotonView v;
                if (!(views.TryGetValue(id, out v) && v) && !SceneHasView(id)) { lastSubId[ownerId] = sub; return id; }
            }
            throw new InvalidOperationException("No free viewID left for owner " + ownerId);
        }

        static bool SceneHasView(int id)
        {
            foreach (GameObject go in Host.SceneObjects())
                foreach (Component c in go.components)
                    if (c is PhotonView pv && !pv.destroyed && pv.viewID == id) return true;
            return false;
        }

        internal static void Register(PhotonView view)
        {
            PhotonView other;
            if (views.TryGetValue(view.viewID, out other) && other && !ReferenceEquals(other, view))
            {
                Debug.LogError("PhotonView ID duplicate found: " + view.viewID + " on '" + view.name + "', already used by '" + other.name + "'.");
                return;
            }
            views[view.viewID] = view;
        }

        internal static void Unregister(PhotonView view)
        {
            PhotonView other;
            if (views.TryGetValue(view.viewID, out other) && ReferenceEquals(other, view)) views.Remove(view.viewID);
        }

        /// <summary>Sends a Photon callback to every script of the active scene objects, as PUN does (by message).</summary>
        internal static void SendToAll(string method, object arg)
        {
            foreach (GameObject go in Host.SceneObjects())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is UnityEngine.MonoBehaviour mb && !mb.destroyed) Messages.Call(mb, method, arg, false);
            }
        }

        /// <summary>Merges changes into target (a null value removes the key); false when expected values do not match.</summary>
        internal static bool Merge(Hashtable target, Hashtable changes, Hashtable expected, out Hashtable changed)
        {
            changed = new Hashtable();
            if (changes == null) return false;
            if (expected != null)
                foreach (KeyValuePair<object, object> kv in expected)
                    if (!Equals(target[kv.Key], kv.Value)) return false;
            foreach (KeyValuePair<object, object> kv in changes.ToList())
            {
                changed[kv.Key] = kv.Value;
                if (kv.Value == null) target.Remove(kv.Key);
                else target[kv.Key] = kv.Value;
            }
            return true;
        }

        // ---- serialization, each frame end ----

        static readonly Dictionary<Type, MethodInfo> serializeMethods = new Dictionary<Type, MethodInfo>();

        static MethodInfo SerializeMethod(Type type)
        {
            MethodInfo found;
            if (serializeMethods.TryGetValue(type, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == "OnPhotonSerializeView" && m.GetParameters().Length == 2
                        && m.GetParameters()[0].ParameterType == typeof(PhotonStream) && m.GetParameters()[1].ParameterType == typeof(PhotonMessageInfo));
            serializeMethods[type] = found;
            return found;
        }

        static void Serialize()
        {
            if (room == null) return;
            foreach (PhotonView view in views.Values.OrderBy(v => v.viewID).ToList())
            {
                if (!view || !view.gameObject.Live) continue;
                var scripts = new List<KeyValuePair<UnityEngine.MonoBehaviour, MethodInfo>>();
                foreach (Component c in view.gameObject.components.ToArray())
                    if (c is UnityEngine.MonoBehaviour mb && !mb.destroyed && SerializeMethod(mb.GetType()) != null)
                        scripts.Add(new KeyValuePair<UnityEngine.MonoBehaviour, MethodInfo>(mb, SerializeMethod(mb.GetType())));
                if (scripts.Count == 0) continue;
                bool writing = view.isMine;
                if (!writing && view.lastWritten == null) continue;
                var stream = new PhotonStream(writing, writing ? null : view.lastWritten);
                var info = new PhotonMessageInfo(view.owner, PhotonNetwork.time, view);
                foreach (KeyValuePair<UnityEngine.MonoBehaviour, MethodInfo> s in scripts)
                {
                    if (s.Key.destroyed) continue;
                    try { s.Value.Invoke(s.Key, new object[] { stream, info }); }
                    catch (Exception e) { Host.Report(e); }
                }
                if (writing) view.lastWritten = stream.ToArray();
            }
        }
    }
}

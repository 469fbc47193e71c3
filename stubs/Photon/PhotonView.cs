// Stand-in for Photon PUN (classic) PhotonView, Photon.MonoBehaviour, Photon.PunBehaviour, PunRPC,
// PhotonStream and PhotonMessageInfo, written from PUN's public manual. One process is one world for every
// player: an RPC runs once, at once, on the view's own object, whatever its target.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;

namespace Photon
{
    /// <summary>A MonoBehaviour with the photonView of its GameObject.</summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }

    /// <summary>Receives PUN's callbacks by name (OnJoinedRoom, OnPhotonCustomRoomPropertiesChanged, ...), as any script does.</summary>
    public class PunBehaviour : Photon.MonoBehaviour { }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonView : Photon.MonoBehaviour
{
    [SerializeField] int viewIdField;
    /// <summary>The owning player's ID; 0 for scene and room objects.</summary>
    public int ownerId;
    internal object[] lastWritten;
    bool registered;

    /// <summary>Setting it also sets ownerId to viewID / MAX_VIEW_IDS, as in PUN.</summary>
    public int viewID
    {
        get { return viewIdField; }
        set
        {
            if (registered) { PhotonHost.Unregister(this); registered = false; }
            viewIdField = value;
            ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
            if (value != 0 && awoken && !destroyed) { PhotonHost.Register(this); registered = true; }
        }
    }

    public PhotonPlayer owner { get { return PhotonPlayer.Find(ownerId); } }
    internal bool isSceneView { get { return viewIdField / PhotonNetwork.MAX_VIEW_IDS == 0; } }
    /// <summary>True when the local player owns the view, or for a room object (ownerId 0) on the master client.</summary>
    public bool isMine
    {
        get
        {
            if (ownerId == 0) return PhotonNetwork.isMasterClient;
            return PhotonNetwork.inRoom && ownerId == PhotonNetwork.player.ID;
        }
    }

    internal override void OnCloned(Component source)
    {
        lastWritten = null;
        registered = false;
        HashSet<PhotonView> sources = PhotonHost.instantiatingSources;
        if (sources != null && sources.Contains((PhotonView)source))
        {
            int owner = PhotonHost.instantiatingOwner;
            viewIdField = PhotonHost.AllocateViewID(owner);
            ownerId = owner;
            PhotonHost.Register(this);
            registered = true;
        }
    }

    void Awake()
    {
        if (viewIdField == 0)
        {
            viewIdField = PhotonHost.AllocateViewID(0);
            ownerId = 0;
        }
        if (!registered) { PhotonHost.Register(this); registered = true; }
    }

    void OnDestroy()
    {
        if (registered) PhotonHost.Unregister(this);
        registered = false;
    }

    public void TransferOwnership(PhotonPlayer newOwner) { TransferOwnership(newOwner != null ? newOwner.ID : 0); }
    /// <summary>
    /// Only the local ownerId changes; PUN also sends the new owner to the other clients in the
    /// room.
    /// </summary>
    public void TransferOwnership(int newOwnerId) { ownerId = newOwnerId; }

    /// <summary>The live view with this viewID, or null.</summary>
    public static PhotonView Find(int viewID)
    {
        PhotonView v;
        if (PhotonHost.views.TryGetValue(viewID, out v) && v) return v;
        foreach (GameObject go in Host.SceneObjects())
            foreach (Component c in go.components)
                if (c is PhotonView pv && !pv.destroyed && pv.viewIdField == viewID) return pv;
        return null;
    }

    /// <summary>
    /// The target is ignored: PUN sends the call through the server, skips the caller for Others,
    /// runs it only on the master client for MasterClient and keeps Buffered calls for players who
    /// join later, while this stub always runs it on the local object.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters) { ExecuteRpc(methodName, parameters); }

    /// <summary>
    /// A non-null targetPlayer still has the method run locally, even when it names another player,
    /// whereas PUN runs it only on that player's client.
    /// </summary>
    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (targetPlayer == null) { Debug.LogError("RPC '" + methodName + "' to a null player was not sent (view " + viewIdField + ")."); return; }
        ExecuteRpc(methodName, parameters);
    }

    void ExecuteRpc(string methodName, object[] parameters)
    {
        if (destroyed) { Debug.LogWarning("RPC '" + methodName + "' for a destroyed PhotonView (ID " + viewIdField + ") is dropped."); return; }
        if (parameters == null) parameters = new object[0];
        // The sender is always the local player here, unlike PUN, where it is the client that
        // called RPC.
        var info = new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time, this);
        bool found = false;
        foreach (Component c in gameObject.components.ToArray())
        {
            if (!(c is UnityEngine.MonoBehaviour mb) || mb.destroyed) continue;
            foreach (MethodInfo m in RpcMethods(mb.GetType(), methodName))
            {
                object[] args = MatchArgs(m, parameters, info);
                if (args == null) continue;
                found = true;
                try
                {
                    if (m.Invoke(mb, args) is IEnumerator routine && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
                }
                catch (Exception e) { Host.Report(e); }
                break;
            }
        }
        if (!found)
            Debug.LogError("PhotonView with ID " + viewIdField + " has no method \"" + methodName + "\" marked with [PunRPC] that takes "
                + parameters.Length + " argument(s) of types (" + string.Join(", ", parameters.Select(p => p == null ? "null" : p.GetType().Name)) + ").");
    }

    static readonly Dictionary<(Type, string), MethodInfo[]> rpcCache = new Dictionary<(Type, string), MethodInfo[]>();

    static MethodInfo[] RpcMethods(Type type, string name)
    {
        MethodInfo[] found;
        if (rpcCache.TryGetValue((type, name), out found)) return found;
        var list = new List<MethodInfo>();
        for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name && m.IsDefined(typeof(PunRPC), true) && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                    list.Add(m);
        found = list.ToArray();
        rpcCache[(type, name)] = found;
        return found;
    }

    static object[] MatchArgs(MethodInfo m, object[] parameters, PhotonMessageInfo info)
    {
        ParameterInfo[] ps = m.GetParameters();
        bool withInfo = ps.Length == parameters.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
        if (ps.Length != parameters.Length && !withInfo) return null;
        var args = new object[ps.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
            Type pt = ps[i].ParameterType;
            object a = parameters[i];
            if (a == null) { if (pt.IsValueType && Nullable.GetUnderlyingType(pt) == null) return null; }
            else if (pt.IsEnum && a.GetType() == Enum.GetUnderlyingType(pt)) a = Enum.ToObject(pt, a);
            else if (!pt.IsInstanceOfType(a)) return null;
            args[i] = a;
        }
        if (withInfo) args[ps.Length - 1] = info;
        return args;
    }

    public override string ToString()
    {
        return "View (" + viewIdField + ") " + (gameObject != null ? gameObject.name : "") + (isSceneView ? " (scene)" : "");
    }
}

/// <summary>Data of OnPhotonSerializeView: the owner writes with SendNext/Serialize, the others read the same values in order.</summary>
public class PhotonStream
{
    readonly bool write;
    readonly List<object> data = new List<object>();
    int readIndex;

    public PhotonStream(bool write, object[] incomingData)
    {
        this.write = write;
        if (incomingData != null) data.AddRange(incomingData);
    }

    public bool isWriting { get { return write; } }

    public void SendNext(object obj)
    {
        if (!write) { Debug.LogError("Error: you cannot write/send to a stream that's being read."); return; }
        data.Add(obj);
    }

    /// <summary>The next value written by the owner; null past the end.</summary>
    public object ReceiveNext()
    {
        if (write) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
        return readIndex < data.Count ? data[readIndex++] : null;
    }

    public void Serialize(ref int value) { SerializeValue(ref value); }
    public void Serialize(ref string value) { SerializeValue(ref value); }

    void SerializeValue<T>(ref T value)
    {
        if (write) data.Add(value);
        else if (readIndex < data.Count) value = (T)data[readIndex++];
    }

    public object[] ToArray() { return data.ToArray(); }
}

public struct PhotonMessageInfo
{
    readonly double time;
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view)
    {
        sender = player;
        time = timestamp;
        photonView = view;
    }

    public override string ToString() { return "[PhotonMessageInfo: Sender='" + sender + "' Senttime=" + time + "]"; }
}

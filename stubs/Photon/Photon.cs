// Stand-in for Photon PUN and its room server (written from the game's calls, not Photon's code):
// the rooms live in this process; the start and the tests make remote players join, leave, the
// connection fail and come back, or a remote client's RPC arrive through PhotonServeur. No message
// leaves the machine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnConnectionFail(DisconnectCause cause) { }
    }
}

public enum PhotonTargets { All, Others, MasterClient }

public enum DisconnectCause { DisconnectByServerTimeout, DisconnectByClientTimeout }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonStream { }
public class PhotonMessageInfo { }

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
    public bool isVisible = true;
    public byte maxPlayers;
    public bool isOpen = true;
    public int PlayerTtl;
}

public class PhotonPlayer
{
    public string name;
}

public class Room
{
    internal readonly List<PhotonPlayer> joueurs = new List<PhotonPlayer>();
    internal PhotonPlayer maitre;
    public string name;
    public int maxPlayers;
    public bool open = true;
    public int playerCount { get { return joueurs.Count; } }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    // The types the network layer can serialize; any other argument makes RPC throw before it is sent.
    static readonly Type[] serialisables = { typeof(byte), typeof(bool), typeof(short), typeof(int), typeof(long), typeof(float),
        typeof(double), typeof(string), typeof(Vector2), typeof(Vector3), typeof(Quaternion), typeof(PhotonPlayer) };

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        foreach (object p in parameters.Where(p => p != null && !serialisables.Contains(p is Array ? p.GetType().GetElementType() : p.GetType())))
        {
            throw new ArgumentException("cannot serialize(): " + p.GetType());
        }
        if (target == PhotonTargets.Others || (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient))
        {
            PhotonServeur.messagesEnvoyes.Add(methodName);
            return;
        }
        Recevoir(methodName, parameters);
    }

    /// <summary>Runs the [PunRPC] method of that name on this GameObject's components.</summary>
    internal void Recevoir(string methodName, object[] parameters)
    {
        foreach (UnityEngine.MonoBehaviour mb in gameObject.GetComponentsInChildren<UnityEngine.MonoBehaviour>().Where(m => m.gameObject == gameObject))
        {
            MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && x.GetCustomAttribute<PunRPC>() != null && x.GetParameters().Length == parameters.Length);
            if (m == null) continue;
            object resultat = m.Invoke(mb, parameters);
            if (resultat is IEnumerator e) mb.StartCoroutine(e);
            return;
        }
        throw new MissingMethodException("RPC " + methodName + " has no [PunRPC] receiver on " + name);
    }
}

public static class PhotonNetwork
{
    internal static Room salle;
    internal static bool joignable = true;
    public static bool connected;
    public static readonly PhotonPlayer player = new PhotonPlayer { name = "" };

    public static Room room { get { return inRoom ? salle : null; } }
    public static bool inRoom { get { return connected && salle != null && salle.joueurs.Contains(player); } }
    public static string playerName { get { return player.name; } set { player.name = value; } }
    public static PhotonPlayer[] playerList { get { return inRoom ? salle.joueurs.ToArray() : new[] { player }; } }

    /// <summary>Without a room the game plays alone, as its own master client.</summary>
    public static bool isMasterClient { get { return !inRoom || salle.maitre == player; } }

    public static bool ConnectUsingSettings(string version)
    {
        connected = joignable;
        return connected;
    }

    public static bool Reconnect() { return ConnectUsingSettings(null); }

    public static bool CreateRoom(string roomName, RoomOptions options, TypedLobby lobby)
    {
        if (!connected || inRoom) return false;
        salle = new Room { name = roomName ?? "Salle" + UnityEngine.Random.Range(1000, 9999), maxPlayers = options.maxPlayers, open = options.isOpen };
        salle.joueurs.Add(player);
        salle.maitre = player;
        PhotonServeur.Annoncer(b => b.OnCreatedRoom());
        PhotonServeur.Annoncer(b => b.OnJoinedRoom());
        return true;
    }

    public static bool JoinRandomRoom()
    {
        if (!connected || inRoom || salle == null || !salle.open || salle.playerCount >= salle.maxPlayers) return false;
        salle.joueurs.Add(player);
        PhotonServeur.Annoncer(b => b.OnJoinedRoom());
        return true;
    }

    public static bool ReJoinRoom(string roomName)
    {
        if (!connected || salle == null || salle.name != roomName) return false;
        if (!salle.joueurs.Contains(player)) salle.joueurs.Add(player);
        PhotonServeur.Annoncer(b => b.OnJoinedRoom());
        return true;
    }

    public static bool LeaveRoom()
    {
        if (!inRoom) return false;
        salle.joueurs.Remove(player);
        if (salle.joueurs.Count == 0) salle = null;
        else if (salle.maitre == player) salle.maitre = salle.joueurs[0];
        PhotonServeur.Annoncer(b => b.OnLeftRoom());
        return true;
    }
}

/// <summary>The in-process room server: what the other clients and the network do to this one.</summary>
public static class PhotonServeur
{
    /// <summary>The names of the RPCs sent to other clients (none runs here).</summary>
    public static readonly List<string> messagesEnvoyes = new List<string>();

    public static void Reinitialiser()
    {
        PhotonNetwork.salle = null;
        PhotonNetwork.connected = false;
        PhotonNetwork.joignable = true;
        PhotonNetwork.playerName = "";
        messagesEnvoyes.Clear();
    }

    /// <summary>A remote player joins the room; its name is its place in the room.</summary>
    public static void Rejoindre()
    {
        Room salle = PhotonNetwork.salle;
        if (salle == null || !salle.open || salle.playerCount >= salle.maxPlayers) return;
        PhotonPlayer nouveau = new PhotonPlayer { name = "" + (salle.playerCount + 1) };
        salle.joueurs.Add(nouveau);
        Annoncer(b => b.OnPhotonPlayerConnected(nouveau));
    }

    public static void Quitter(string nom)
    {
        PhotonPlayer parti = PhotonNetwork.salle?.joueurs.FirstOrDefault(j => j.name == nom && j != PhotonNetwork.player);
        if (parti == null) return;
        PhotonNetwork.salle.joueurs.Remove(parti);
        Annoncer(b => b.OnPhotonPlayerDisconnected(parti));
    }

    /// <summary>The connection is lost and the server stays out of reach; the room keeps the place to rejoin.</summary>
    public static void PerdreConnexion()
    {
        PhotonNetwork.connected = false;
        PhotonNetwork.joignable = false;
        PhotonNetwork.salle?.joueurs.Remove(PhotonNetwork.player);
        Annoncer(b => b.OnConnectionFail(DisconnectCause.DisconnectByClientTimeout));
    }

    /// <summary>The server can be reached again.</summary>
    public static void Retablir()
    {
        PhotonNetwork.joignable = true;
    }

    /// <summary>An RPC that another client sends: it runs here as it would on arrival.</summary>
    public static void RecevoirRPC(string objet, string methode, params object[] arguments)
    {
        GameObject.Find(objet).GetComponent<PhotonView>().Recevoir(methode, arguments);
    }

    internal static void Annoncer(Action<Photon.PunBehaviour> rappel)
    {
        foreach (GameObject g in Boucle.objets.ToList())
        {
            if (!g.activeInHierarchy) continue;
            foreach (Photon.PunBehaviour b in g.GetComponentsInChildren<Photon.PunBehaviour>().Where(x => x.gameObject == g))
            {
                rappel(b);
            }
        }
    }
}

// Stand-in for the Photon game server and the other players (stand-in only: used by the host and by tests).
using System.Collections.Generic;
using UnityEngine;

public static class PhotonServer
{
	static PhotonServer() { Player.OnReset(Reset); }
	internal static void Init() { }

	internal static readonly List<Room> rooms = new List<Room>();

	// Every RPC that went to other players: All*, Others*, and MasterClient while this client is not master.
	public static readonly List<SentRPC> Sent = new List<SentRPC>();
	// False: room requests stay unanswered (the client waits in Joining).
	public static bool answer = true;
	public static int ping = 50;

	public class SentRPC
	{
		public readonly PhotonView view;
		public readonly string method;
		public readonly PhotonTargets target;
		public readonly object[] args;

		internal SentRPC(PhotonView view, string method, PhotonTargets target, object[] args)
		{
			this.view = view;
			this.method = method;
			this.target = target;
			this.args = args ?? new object[0];
		}

		public override string ToString() { return method + " -> " + target; }
	}

	static void Reset()
	{
		rooms.Clear();
		Sent.Clear();
		answer = true;
		ping = 50;
		PhotonNetwork.Clear();
	}

	internal static Room Find(string name) { return rooms.Find(r => r.name == name); }

	// A room other players made, listed in the lobby; its players are named "Player<ID>".
	public static RoomInfo AddRoom(string name, int players, int max)
	{
		Room room = new Room(name, max);
		for (int i = 0; i < players; i++)
		{
			int id = room.NextId();
			room.players.Add(new PhotonPlayer(false, id, "Player" + id));
		}
		if (room.players.Count > 0) room.master = room.players[0];
		rooms.Add(room);
		return room;
	}

	// Another player enters this client's room.
	public static PhotonPlayer Join(string name)
	{
		Room room = PhotonNetwork.room;
		if (room == null || room.full)
		{
			Debug.LogError("PhotonServer.Join(" + name + "): the client is not in a room with space.");
			return null;
		}
		PhotonPlayer player = new PhotonPlayer(false, room.NextId(), name);
		room.players.Add(player);
		PhotonNetwork.Callback("OnPhotonPlayerConnected", player);
		return player;
	}

	// Another player leaves this client's room: its objects go, the master passes on if it was master.
	public static void Leave(PhotonPlayer player)
	{
		Room room = PhotonNetwork.room;
		if (room == null || player == null || player.isLocal || !room.players.Remove(player)) return;
		PhotonNetwork.DestroyObjectsOf(player);
		if (room.master == player)
		{
			room.master = room.players[0];
			PhotonNetwork.Callback("OnMasterClientSwitched", room.master);
		}
		PhotonNetwork.Callback("OnPhotonPlayerDisconnected", player);
	}

	// An RPC from another player runs here.
	public static void RPC(PhotonPlayer sender, PhotonView view, string method, params object[] args)
	{
		PhotonNetwork.Execute(view, sender, method, args);
	}

	// Another player's networked object appears here (its view is not mine).
	public static GameObject Instantiate(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
	{
		if (owner == null || PhotonNetwork.Find(owner.ID) != owner)
		{
			Debug.LogError("PhotonServer.Instantiate(" + prefabName + "): the owner is not in the client's room.");
			return null;
		}
		return PhotonNetwork.Spawn(prefabName, position, rotation, owner.ID);
	}
}

// Stand-in for Photon PUN 1.x's client (PhotonNetwork, PhotonHandler, its enums), talking to the in-process loopback server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum PeerState { PeerCreated, ConnectingToMasterserver, Authenticating, JoinedLobby, Joining, Joined, ConnectingToGameserver, ConnectedToGameserver }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer }

public enum CloudRegionCode { eu, us, asia, jp, au, none }

// The hidden object's behaviour that drives the client: one connection step or one server answer per frame.
public class PhotonHandler : UnityEngine.MonoBehaviour
{
	static PhotonHandler() { PhotonServer.Init(); }

	internal static CloudRegionCode bestRegion = CloudRegionCode.none;
	/// <summary>
	/// In this stub the region lives only in a static field for the run and Clear resets it. PUN
	/// keeps it in PlayerPrefs across runs.
	/// </summary>
	public static CloudRegionCode BestRegionCodeInPreferences { get { return bestRegion; } set { bestRegion = value; } }

	void Update() { PhotonNetwork.Step(); }
}

public static class PhotonNetwork
{
	static PhotonNetwork() { PhotonServer.Init(); }

	static PeerState state = PeerState.PeerCreated;
	static string version;
	static PhotonPlayer local = new PhotonPlayer(true, -1, "");
	static Room current;
	static Action pending;
	static PhotonHandler handler;
	static readonly Dictionary<int, int> lastSubId = new Dictionary<int, int>();
	static readonly List<GameObject> spawned = new List<GameObject>();

	internal static void Clear()
	{
		state = PeerState.PeerCreated;
		version = null;
		local = new PhotonPlayer(true, -1, "");
		current = null;
		pending = null;
		handler = null;
		lastSubId.Clear();
		spawned.Clear();
		PhotonHandler.bestRegion = CloudRegionCode.none;
	}

	// ---- state ----
	public static PeerState connectionStateDetailed { get { return state; } }
	public static bool connected { get { return state != PeerState.PeerCreated && state != PeerState.ConnectingToMasterserver; } }
	public static string gameVersion { get { return version; } set { version = value; } }
	public static string playerName { get { return local.name; } set { local.name = value; } }
	public static PhotonPlayer player { get { return local; } }
	public static Room room { get { return current; } }
	public static bool isMasterClient { get { return current != null && current.master == local; } }
	public static PhotonPlayer[] playerList { get { return current == null ? new PhotonPlayer[0] : current.players.ToArray(); } }
	/// <summary>
	/// This stub returns whatever PhotonServer.ping holds. PUN returns the measured round-trip time
	/// to the server.
	/// </summary>
	public static int GetPing() { return PhotonServer.ping; }

	public static int countOfPlayers
	{
		get
		{
			int n = connected && current == null ? 1 : 0;
			foreach (Room r in PhotonServer.rooms) n += r.playerCount;
			return n;
		}
	}

	public static RoomInfo[] GetRoomList()
	{
		List<RoomInfo> list = new List<RoomInfo>();
		if (connected) foreach (Room r in PhotonServer.rooms) if (r != current) list.Add(r);
		return list.ToArray();
	}

	// ---- connection ----
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (state != PeerState.PeerCreated)
		{
			Debug.LogWarning("ConnectUsingSettings() failed: can only connect in state PeerCreated. Now: " + state);
			return false;
		}
		if (PhotonHandler.bestRegion == CloudRegionCode.none) PhotonHandler.bestRegion = CloudRegionCode.eu;
		version = gameVersion;
		state = PeerState.ConnectingToMasterserver;
		if (handler == null)
		{
			GameObject go = new GameObject("PhotonMono");
			handler = go.AddComponent<PhotonHandler>();
			UnityEngine.Object.DontDestroyOnLoad(go);
		}
		return true;
	}

	public static bool ConnectToBestCloudServer(string gameVersion)
	{
		// This stub pings no regions and simply connects as ConnectUsingSettings does. PUN first
		// pings the cloud regions and connects to the one that answers fastest.
		return ConnectUsingSettings(gameVersion);
	}

	public static void Disconnect()
	{
		if (state == PeerState.PeerCreated) return;
		pending = null;
		bool wasInRoom = current != null;
		if (wasInRoom) LeaveRoomNow();
		state = PeerState.PeerCreated;
		if (wasInRoom) Callback("OnLeftRoom", null);
		Callback("OnDisconnectedFromPhoton", null);
	}

	internal static void Step()
	{
		if (state == PeerState.ConnectingToMasterserver)
		{
			state = PeerState.Authenticating;
			Callback("OnConnectedToPhoton", null);
		}
		else if (state == PeerState.Authenticating)
		{
			state = PeerState.JoinedLobby;
			Callback("OnJoinedLobby", null);
		}
		else if (pending != null)
		{
			Action answer = pending;
			pending = null;
			answer();
		}
	}

	// ---- rooms: the server answers on the next frame (never, while PhotonServer.answer is false) ----
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!Request("CreateRoom")) return false;
		Answer(delegate
		{
			if (roomName != null && PhotonServer.Find(roomName) != null)
			{
				Fail("OnPhotonCreateRoomFailed", 32766, "A game with the specified id already exists.");
				return;
			}
			Room r = new Room(roomName ?? Guid.NewGuid().ToString(), roomOptions != null ? roomOptions.maxPlayers : 0);
			PhotonServer.rooms.Add(r);
			Enter(r);
			Callback("OnCreatedRoom", null);
			Callback("OnJoinedRoom", null);
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!Request("JoinRoom")) return false;
		Answer(delegate
		{
			Room r = PhotonServer.Find(roomName);
			if (r == null) Fail("OnPhotonJoinRoomFailed", 32758, "Game does not exist");
			else if (r.full) Fail("OnPhotonJoinRoomFailed", 32765, "Game full");
			else
			{
				Enter(r);
				Callback("OnJoinedRoom", null);
			}
		});
		return true;
	}

	public static bool JoinRandomRoom()
	{
		if (!Request("JoinRandomRoom")) return false;
		Answer(delegate
		{
			Room r = PhotonServer.rooms.Find(x => !x.full);
			if (r == null) Fail("OnPhotonRandomJoinFailed", 32760, "No match found");
			else
			{
				Enter(r);
				Callback("OnJoinedRoom", null);
			}
		});
		return true;
	}

	static bool Request(string operation)
	{
		if (state != PeerState.JoinedLobby)
		{
			Debug.LogError(operation + " failed: the client is not in the lobby (state " + state + "). Wait for OnJoinedLobby.");
			return false;
		}
		state = PeerState.Joining;
		return true;
	}

	static void Answer(Action answer) { pending = PhotonServer.answer ? answer : null; }

	static void Fail(string callback, int code, string message)
	{
		state = PeerState.JoinedLobby;
		Callback(callback, new object[] { (short)code, message });
	}

	static void Enter(Room r)
	{
		local.ID = r.NextId();
		r.players.Add(local);
		if (r.master == null) r.master = local;
		current = r;
		state = PeerState.Joined;
	}

	static void LeaveRoomNow()
	{
		Room r = current;
		current = null;
		r.players.Remove(local);
		local.ID = -1;
		if (r.players.Count == 0) PhotonServer.rooms.Remove(r);
		else if (r.master == local) r.master = r.players[0];
		foreach (GameObject go in spawned) if (go != null) UnityEngine.Object.Destroy(go);
		spawned.Clear();
	}

	internal static PhotonPlayer Find(int id)
	{
		return current == null ? null : current.players.Find(p => p.ID == id);
	}

	// ---- callbacks: to every active object's behaviours, as PUN sends them ----
	internal static void Callback(string message, object arg)
	{
		foreach (GameObject go in Engine.Live())
			if (go.activeInHierarchy) Engine.Send(go, message, arg);
	}

	// ---- networked objects ----
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		if (current == null)
		{
			Debug.LogError("Failed to Instantiate prefab " + prefabName + ": the client is not in a room (state " + state + ").");
			return null;
		}
		return Spawn(prefabName, position, rotation, local.ID);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		if (!isMasterClient)
		{
			Debug.LogError("Failed to InstantiateSceneObject prefab " + prefabName + ": only the master client of a room may.");
			return null;
		}
		return Spawn(prefabName, position, rotation, 0);
	}

	internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int ownerId)
	{
		GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("PhotonNetwork could not Instantiate the prefab [" + prefabName + "]: it is not in a Resources folder.");
			return null;
		}
		PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
		if (views.Length == 0)
		{
			Debug.LogError("PhotonNetwork could not Instantiate the prefab [" + prefabName + "]: it has no PhotonView.");
			return null;
		}
		// The ids go on the prefab's views so the copy has them while it wakes; then the prefab gets its own back.
		int[] ids = new int[views.Length], owners = new int[views.Length];
		for (int i = 0; i < views.Length; i++)
		{
			ids[i] = views[i].id;
			owners[i] = views[i].ownerId;
			int sub;
			lastSubId.TryGetValue(ownerId, out sub);
			lastSubId[ownerId] = ++sub;
			views[i].id = ownerId * 1000 + sub;
			views[i].ownerId = ownerId;
		}
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		for (int i = 0; i < views.Length; i++)
		{
			views[i].id = ids[i];
			views[i].ownerId = owners[i];
		}
		spawned.Add(go);
		return go;
	}

	public static void Destroy(GameObject targetGo)
	{
		if (targetGo == null) return;
		PhotonView view = targetGo.GetComponent<PhotonView>();
		if (current != null && view != null && !view.isMine && !isMasterClient)
		{
			Debug.LogError("Failed to network-remove " + targetGo.name + ": the client is neither its owner nor the master client.");
			return;
		}
		spawned.Remove(targetGo);
		UnityEngine.Object.Destroy(targetGo);
	}

	internal static void DestroyObjectsOf(PhotonPlayer owner)
	{
		foreach (GameObject go in spawned.ToArray())
		{
			PhotonView view = go == null ? null : go.GetComponent<PhotonView>();
			if (go != null && (view == null || view.ownerId != owner.ID)) continue;
			spawned.Remove(go);
			if (go != null) UnityEngine.Object.Destroy(go);
		}
	}

	// ---- RPCs ----
	internal static void RPC(PhotonView view, string method, PhotonTargets target, object[] args)
	{
		if (current == null)
		{
			Debug.LogWarning("RPC " + method + " dropped: RPCs can only be sent in a room.");
			return;
		}
		bool toMaster = target == PhotonTargets.MasterClient;
		bool here = target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered && (!toMaster || isMasterClient);
		// In this stub, calls meant for other players are only recorded in PhotonServer.Sent and
		// never run on another client. PUN sends them over the network to the targeted players.
		if (!toMaster || !isMasterClient) PhotonServer.Sent.Add(new PhotonServer.SentRPC(view, method, target, args));
		if (here) Execute(view, local, method, args);
	}

	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	internal static void Execute(PhotonView view, PhotonPlayer sender, string method, object[] args)
	{
		if (view == null) return;
		if (args == null) args = new object[0];
		bool found = false;
		foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
		{
			MethodInfo m = Match(mb.GetType(), method, args);
			if (m == null) continue;
			found = true;
			object[] call = args;
			if (m.GetParameters().Length > args.Length)
			{
				call = new object[args.Length + 1];
				args.CopyTo(call, 0);
				call[args.Length] = new PhotonMessageInfo(sender);
			}
			object r = Engine.Invoke(mb, m, call);
			if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
		}
		if (!found) Debug.LogError("PhotonView " + view.viewID + " on " + view.name + " has no method " + method + " taking " + args.Length + " argument(s).");
	}

	static MethodInfo Match(Type type, string method, object[] args)
	{
		for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(Flags))
			{
				if (m.Name != method) continue;
				ParameterInfo[] p = m.GetParameters();
				bool info = p.Length == args.Length + 1 && p[args.Length].ParameterType == typeof(PhotonMessageInfo);
				if (p.Length != args.Length && !info) continue;
				bool fits = true;
				for (int i = 0; i < args.Length && fits; i++)
				{
					Type pt = p[i].ParameterType;
					fits = args[i] == null ? !pt.IsValueType : pt.IsInstanceOfType(args[i]) || (pt.IsPrimitive && args[i].GetType().IsPrimitive);
				}
				if (fits) return m;
			}
		return null;
	}
}

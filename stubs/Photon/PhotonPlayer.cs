// Stand-in for Photon PUN 1.x's players and rooms: PhotonPlayer, its score extension, Hashtable, RoomInfo, Room, RoomOptions, TypedLobby.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon
{
	// A missing key reads as null, as Photon's Hashtable does.
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object value; TryGetValue(key, out value); return value; }
			set { base[key] = value; }
		}
	}
}

public class PhotonPlayer
{
	readonly bool local;
	public int ID { get; internal set; }
	public string name;
	public Hashtable customProperties { get; private set; }

	internal PhotonPlayer(bool isLocal, int actorID, string name)
	{
		local = isLocal;
		ID = actorID;
		this.name = name;
		customProperties = new Hashtable();
	}

	public bool isLocal { get { return local; } }
	public bool isMasterClient { get { return PhotonNetwork.room != null && PhotonNetwork.room.master == this; } }

	// Merged into the player's properties; a null value removes its key.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null) return;
		// In this stub the change stays local and keys of any type are kept, while PUN also sends
		// the change to the other players in the room and keeps only string keys.
		foreach (KeyValuePair<object, object> pair in propertiesToSet)
		{
			if (pair.Value == null) customProperties.Remove(pair.Key);
			else customProperties[pair.Key] = pair.Value;
		}
	}

	public override string ToString() { return "#" + ID.ToString("00") + " '" + name + "'"; }
}

// The score extension keeps the score in the player's custom properties under "score".
public static class ScoreExtensions
{
	public static void SetScore(this PhotonPlayer player, int newScore)
	{
		Hashtable score = new Hashtable();
		score["score"] = newScore;
		player.SetCustomProperties(score);
	}

	public static void AddScore(this PhotonPlayer player, int scoreToAddToCurrent) { player.SetScore(player.GetScore() + scoreToAddToCurrent); }

	public static int GetScore(this PhotonPlayer player)
	{
		object score = player.customProperties["score"];
		return score is int ? (int)score : 0;
	}
}

public class RoomInfo
{
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal PhotonPlayer master;
	int lastActor;

	internal RoomInfo(string name, int maxPlayers)
	{
		this.name = name;
		this.maxPlayers = maxPlayers;
	}

	public string name { get; private set; }
	public int playerCount { get { return players.Count; } }
	public int maxPlayers { get; private set; }

	internal bool full { get { return maxPlayers > 0 && players.Count >= maxPlayers; } }
	internal int NextId() { return ++lastActor; }
}

public class Room : RoomInfo
{
	internal Room(string name, int maxPlayers) : base(name, maxPlayers) { }
}

public class RoomOptions
{
	public int maxPlayers;
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

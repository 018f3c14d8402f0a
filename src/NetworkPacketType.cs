/// <summary>
/// What a network event is: Connect and Disconnect come from the peer; the others are the first
/// byte of a game message ("client" and "host": who sends it).
/// </summary>
public enum NetworkPacketType : byte
{
	Connect,
	Disconnect,
	/// <summary>client: its player's name.</summary>
	Join,
	/// <summary>host: the session id, the world's header (JSON) and where the player stands in it.</summary>
	Welcome,
	/// <summary>host: a WorldNetChunk.</summary>
	Chunk,
	/// <summary>either: a subject's message: its id, then its own bytes.</summary>
	Subject,
	/// <summary>host: a subject's type id, id and world, then its Initialize bytes.</summary>
	SubjectInit,
	/// <summary>host: an entity the player sees came, moved or went, or its own message (NetworkObserver).</summary>
	Entity,
	/// <summary>either: a placeable's message: world, top-left tile, relayed to the others or not, then the script's bytes.</summary>
	Placeable,
	/// <summary>client: where its player is, where it aims and the guid of the item it holds.</summary>
	PlayerState,
	/// <summary>client: what its player did (PlayerNetwork).</summary>
	PlayerAction,
	/// <summary>host: what the server tells one player (PlayerLink).</summary>
	PlayerLink,
	/// <summary>client: a line; host: the speaker's name and the line.</summary>
	Chat,
	/// <summary>host: a predefined event's state: world, index, stage, complete, then its stage's state.</summary>
	EventState,
	/// <summary>host: a tile changed: world, x, y, foreground or not, the tile.</summary>
	Tile,
	/// <summary>host: a placeable was placed or removed: world, which, then its guid, tile and name tag.</summary>
	Placed
}

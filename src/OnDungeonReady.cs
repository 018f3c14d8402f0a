/// <summary>A dungeon's script has laid out its rooms (DungeonScript.Generate).</summary>
public delegate void OnDungeonReady(int dungeonID);

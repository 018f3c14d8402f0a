/// <summary>What damages a tile: a tool's heat, a blast, or a blast that also breaks what is otherwise kept.</summary>
public enum TileDamageType
{
	Heat, Blast, PermaBlast
}

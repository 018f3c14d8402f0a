using System.Collections.Generic;
using UnityEngine;

/// <summary>The pawns (extra bodies, such as a worm's segments) of one creature.</summary>
public class PawnManager
{
	public BaseCreature owner;
	public List<Pawn> pawns = new List<Pawn>();

	public PawnManager(BaseCreature owner)
	{
		this.owner = owner;
	}

	/// <summary>A pawn drawn with that sprite at pos, named uniqueName, put in the creature's world.</summary>
	public Pawn CreatePawn(string sprite, Vector2 pos, string uniqueName)
	{
		Pawn pawn = new Pawn(owner, sprite, uniqueName);
		pawn.pos = pos;
		owner.scriptedEntity.currentWorld.addEntity(pawn);
		pawns.Add(pawn);
		return pawn;
	}

	public void KillAll()
	{
		foreach (Pawn pawn in pawns)
			pawn.kill();
		pawns.Clear();
	}
}

/*
 * Exposes conversation helpers to the Jurassic JavaScript engine as static functions that act on
 * GlobalHook.currentConverser. Each function checks that converser first and returns false, null
 * or nothing when it is absent or of the wrong kind. State and special options apply only to NPCs,
 * while flags apply to both NPCs and Creatures, always stored under NPC.FlagNPCPrefix plus the
 * script's name.
 */
using UnityEngine;

public class NPCJS : Jurassic.Library.ObjectInstance
{

    public NPCJS(Jurassic.ScriptEngine engine)
        : base(engine)
    {
        // Registers the JSFunction-marked methods below on this object, so scripts call them by
        // the Name given in each attribute.
        this.PopulateFunctions();
    }

    /// <summary>
    /// True only for an NPC converser; a Creature converser gives false, even though the flag
    /// functions accept one.
    /// </summary>
    [Jurassic.Library.JSFunction(Name = "IsConverser")]
	public static bool IsConverser()
	{
		if( GlobalHook.currentConverser == null )
		{ return false; }

		if( GlobalHook.currentConverser as NPC == null )
		{ return false; }

		return true;
	}

    [Jurassic.Library.JSFunction(Name = "GetState")]
	public static string GetState()
	{
		if( GlobalHook.currentConverser == null )
		{ return null; }

		// Scripts get null both when nothing is being talked to and when the converser is not an
		// NPC.
		NPC npc = GlobalHook.currentConverser as NPC;
        if( npc == null )
		{ return null; }

		return npc.GetState();
	}
	
    [Jurassic.Library.JSFunction(Name = "SetState")]
	public static bool SetState( string state )
	{
		if( GlobalHook.currentConverser == null )
		{ return false; }

		NPC npc = GlobalHook.currentConverser as NPC;
		if( npc == null )
		{ return false; }

        Debug.Log("npc: setting state to " + state);
		return npc.SetState( state );
	}

    [Jurassic.Library.JSFunction(Name = "HasFlag")]
    public static bool HasFlag( string flag )
    {
        if( GlobalHook.currentConverser == null )
        { return false; }

        NPC npc = GlobalHook.currentConverser as NPC;
        // Only the presence of the prefixed key in customData is tested, not the value stored
        // under it.
        if( npc != null )
        { return npc.customData._data.ContainsKey( NPC.FlagNPCPrefix + flag ); }
        
        Creature creature = GlobalHook.currentConverser as Creature;
        if( creature != null )
        { return creature.customData._data.ContainsKey( NPC.FlagNPCPrefix + flag ); }

        return false;
    }

    [Jurassic.Library.JSFunction(Name = "SetFlag")]
    public static void SetFlag( string flag )
    {
        if( GlobalHook.currentConverser == null )
        { return; }

        NPC npc = GlobalHook.currentConverser as NPC;
        if( npc != null )
        { npc.SetFlag( NPC.FlagNPCPrefix + flag, true ); }
        else
        {
            Creature creature = GlobalHook.currentConverser as Creature;
            // Creature flags go through the creature's script, which must be a BaseCreature for
            // the cast to succeed.
            if( creature != null )
            { ((BaseCreature)creature.script).SetFlag( NPC.FlagNPCPrefix + flag, true ); }
        }
    }

    [Jurassic.Library.JSFunction(Name = "UnsetFlag")]
    public static void UnsetFlag( string flag )
    {
        if( GlobalHook.currentConverser == null )
        { return; }

        NPC npc = GlobalHook.currentConverser as NPC;
        // Unsetting uses the same prefixed key as SetFlag and HasFlag, passing false instead of
        // true.
        if( npc != null )
        { npc.SetFlag( NPC.FlagNPCPrefix + flag, false ); }
        else
        {
            Creature creature = GlobalHook.currentConverser as Creature;
            if( creature != null )
            { ((BaseCreature)creature.script).SetFlag( NPC.FlagNPCPrefix + flag, false ); }
        }
    }

    [Jurassic.Library.JSFunction(Name = "ActivateSpecial")]
    public static void ActivateSpecial( string option )
    {
        if( GlobalHook.currentConverser == null )
        { return; }

        NPC npc = GlobalHook.currentConverser as NPC;
        if( npc == null )
        { return; }

        // A special needs both an NPC converser and GlobalHook.currentPlayer, who is passed on as
        // the player choosing the option; if either is missing, the call does nothing.
        PlayerEntity player = GlobalHook.currentPlayer;
        if( player == null )
        { return; }

        Debug.Log("Activating special with option " + option + " and player " + player.name);
        npc.ActivateSpecial( option, player );
    }
}

using Jurassic;
using Jurassic.Library;

/// <summary>What the dialogue scripts act on: the entity being talked to and the player talking.</summary>
public static class GlobalHook
{
	public static Entity currentConverser;
	public static PlayerEntity currentPlayer;

	/// <summary>The script engine of dialogues and chat checks, with NPCJS's functions as globals.</summary>
	public static ScriptEngine CreateScriptEngine()
	{
		ScriptEngine engine = new ScriptEngine();
		NPCJS functions = new NPCJS(engine);
		foreach(PropertyNameAndValue p in functions.Properties) {
			engine.SetGlobalValue(p.Key.ToString(), p.Value);
		}
		return engine;
	}
}

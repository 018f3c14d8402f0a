/// <summary>What a scripted entity (creature, NPC, holopet) is built from: its data and its script.</summary>
public class ScriptedEntitySettings
{
	public TangibleData data;
	public ScriptedEntityBehaviour script;
}

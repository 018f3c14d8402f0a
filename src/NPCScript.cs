/// <summary>
/// Base behaviour for NPC scripts, with empty overridable hooks for anchoring, special options,
/// player activation and numbered chats.
/// </summary>
public class NPCScript : ScriptedEntityBehaviour
{
    public NPCScript()
    {

    }

    public virtual void OnAnchored( Placeable placeable )
    {

    }

    public virtual void ActivateSpecial(string option, PlayerEntity player)
    {

    }

    public virtual void OnActivated(PlayerEntity player)
    {

    }
    
    public virtual void DoChat(int whichChat)
    {

    }
}

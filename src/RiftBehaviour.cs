/// <summary>What a rift does ([Factory("Rifts", name)], named by its data's "behaviour"): told when it opens, each frame, and when it goes.</summary>
public class RiftBehaviour
{
	public Rift rift;

	public int GetPhase()
	{
		return rift.Phase;
	}

	public virtual void OnCreate() { }
	public virtual void OnUpdate() { }
	public virtual void OnRemove() { }
}

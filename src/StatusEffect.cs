/*
 * Holds the runtime state of one status effect on an entity: Create or Load builds a subclass
 * through the status-effect factory, keyed by the database entry's behaviour name, and the virtual
 * On* hooks let that subclass react. Create sets the owner but Load does not, so Ready must run
 * before the LifeTime setter, Update or Removed use it. Update counts the lifetime down and asks
 * the owner to remove the effect once it falls below zero. Flush and Load persist the lifetime,
 * the stacks and the custom data.
 */
using System.IO;

public class StatusEffect
{
	public StatusEffectData data = null;
	
	private string effectName = string.Empty;
	
	private int stacks = 1;

	private float lifeTimeRemaining;
	
	protected EoSEntity owner;
	
	protected CustomData customData = new CustomData();
	
	protected StatusEffect()
	{
	}
	
	public int Stacks
	{
		get
		{
			return this.stacks;
		}
	}
	/// <summary>
	/// Setting the lifetime also fires an Update event on the owner's effect list, so the owner
	/// must already be set.
	/// </summary>
	public float LifeTime
	{
		get
		{
			return this.lifeTimeRemaining;
		}
		set
		{
			this.lifeTimeRemaining = value;
			this.owner.statusEffects.FireEvent(StatusEffectUpdateEvent.Update, this);
		}
	}
	public string EffectName
	{
		get
		{
			return this.effectName;
		}
	}
	public void AddStack()
	{
		this.stacks++;
		if (this.stacks >= 1)
		{
			this.lifeTimeRemaining = this.data.lifeTime;
		}
		this.OnStackAdded();
	}
	/// <summary>
	/// Removing a stack refreshes the lifetime only while at least one stack remains; dropping to 0
	/// leaves it unchanged, and nothing here removes the effect.
	/// </summary>
	public void RemoveStack()
	{
		this.stacks--;
		if (this.stacks >= 1)
		{
			this.lifeTimeRemaining = this.data.lifeTime;
		}
		this.OnStackRemoved();
	}
	public int GetStacks()
	{
		return this.stacks;
	}
	public void setup(Entity applier)
	{
		this.OnSetup(applier);
	}
	/// <summary>
	/// Returns null when the GUID is not in the database or the factory cannot build the behaviour;
	/// a new effect starts with the data's full lifetime.
	/// </summary>
	public static StatusEffect Create(string effectGUID, EoSEntity owner, Entity applier)
	{
		StatusEffectData tangible = EGame.i.getDatabase().getTangible<StatusEffectData>(effectGUID);
		if (tangible == null)
		{
			return null;
		}
		StatusEffect statusEffect = null;
		if (EGame.i.getStatusEffectFactory().Create(tangible.behaviour, out statusEffect, null))
		{
			statusEffect.effectName = tangible.behaviour;
			statusEffect.data = tangible;
			statusEffect.owner = owner;
			statusEffect.lifeTimeRemaining = tangible.lifeTime;
			return statusEffect;
		}
		return null;
	}
	/// <summary>
	/// Builds the effect the same way as Create, but takes the lifetime and stacks from the reader
	/// and leaves the owner unset.
	/// </summary>
	public static StatusEffect Load(string effectGUID, BinaryReader reader)
	{
		StatusEffectData tangible = EGame.i.getDatabase().getTangible<StatusEffectData>(effectGUID);
		if (tangible == null)
		{
			return null;
		}
		StatusEffect statusEffect = null;
		if (EGame.i.getStatusEffectFactory().Create(tangible.behaviour, out statusEffect, null))
		{
			statusEffect.effectName = tangible.behaviour;
			statusEffect.data = tangible;
			statusEffect.Load(reader);
			return statusEffect;
		}
		return null;
	}
	/// <summary>
	/// The read order must mirror Flush: lifetime, stacks, customData, then the subclass hook.
	/// </summary>
	public void Load(BinaryReader reader)
	{
		this.lifeTimeRemaining = reader.ReadSingle();
		this.stacks = reader.ReadByte();
		this.customData.Load(reader);
		this.OnPostLoad(reader);
	}
	public void Flush(BinaryWriter writer)
	{
		writer.Write(this.lifeTimeRemaining);
		// Stacks are stored as one byte, so only counts from 0 to 255 survive a save and load.
		writer.Write((byte)this.stacks);
		this.customData.Flush(writer);
		this.OnPreSave(writer);
	}
	public void Ready(EoSEntity owner)
	{
		this.owner = owner;
		this.OnReady();
	}
	public void Reapply(Entity applier)
	{
		this.LifeTime = this.data.lifeTime;
		this.OnReapplied(applier);
	}
	public void Removed()
	{
		// The deactivate sound plays only when one is named.
		if (this.data.deactivateSound != string.Empty)
		{
			gc.system.sound.Play( EGame.i.getDatabase().getTangible<SoundData>(this.data.deactivateSound), this.owner.pos );
		}
		this.OnRemoved();
	}
	/// <summary>
	/// A data lifetime of 0 means the effect never expires; OnUpdate still runs on every call,
	/// before the countdown.
	/// </summary>
	public void Update()
	{
		this.OnUpdate();
		if (this.data.lifeTime != 0f)
		{
			this.lifeTimeRemaining -= UnityEngine.Time.deltaTime;
			if (this.lifeTimeRemaining < 0f)
			{
				this.owner.statusEffects.RemoveEffect(this, false);
			}
		}
	}
	/// <summary>As the UI shows it: name, stacks and seconds left.</summary>
	public override string ToString()
	{
		return this.data.name + " x" + this.stacks + " " + System.Math.Max(0f, this.lifeTimeRemaining).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + "s";
	}

	protected virtual void OnReapplied(Entity applier)
	{
	}
	protected virtual void OnRemoved()
	{
	}
	protected virtual void OnUpdate()
	{
	}
	protected virtual void OnSetup(Entity applier)
	{
	}
	protected virtual void OnReady()
	{
	}
	protected virtual void OnPostLoad(BinaryReader reader)
	{
	}
	protected virtual void OnPreSave(BinaryWriter writer)
	{
	}
	protected virtual void OnStackAdded()
	{
	}
	protected virtual void OnStackRemoved()
	{
	}
	public virtual void OnOwnerReceiveEffect(StatusEffect effect)
	{
	}
	public virtual void OnOwnerRemoveEffect(StatusEffect effect)
	{
	}
}

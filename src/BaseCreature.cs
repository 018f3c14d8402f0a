using System.Collections.Generic;
using Lidgren.Network;
using UnityEngine;

/// <summary>
/// The script of a creature (Factory "Creatures"): its state machine (FSM, run on the host or in
/// single player), its hate toward targets, and the BaseCreature_* hooks its subclasses fill in.
/// Each frame it looks for targets (entities of targetFactionID and targetEntityTypeID within
/// aggroRange; none for docile creatures or a targetEntityTypeID of 0), drops those gone or far away, runs
/// the states, meets the entities within nearEntityRange of its box (BaseCreature_OnCheck, and the
/// data's contactDamage to targets at most once a second) and faces its target or its way.
/// </summary>
public class BaseCreature : ScriptedEntityBehaviour
{
	public static System.Random rand = new System.Random();

	/// <summary>The string lookup, as `f.S.A.jw(n)` (see CleverLocalize.Lookup).</summary>
	protected static class f
	{
		public static readonly CleverLocalize.Lookup.Strings S = CleverLocalize.Lookup.S;
	}

	public FSM<BaseCreature> FSM;
	public PawnManager PawnManager;
	public IAggroTarget mostHated;
	public float aggroRange;
	public AnimationEffect deathEffect;
	public bool faceMostHated = true, faceVelocity = true;
	public int selectedAttackDamage;
	public Vector2 spawnPosition;
	public int targetEntityTypeID = EntityType.Player;
	public int targetFactionID = 1;
	private readonly List<AggroTarget> hate = new List<AggroTarget>();
	private readonly Timer contactTimer = new Timer(1);
	private string animation;
	private int lastFrame = -1;

	public BaseCreature()
	{
		FSM = new FSM<BaseCreature>(this);
		PawnManager = new PawnManager(this);
	}

	public CreatureData CreatureData
	{
		get { return scriptedEntity.data as CreatureData; }
	}

	public IAggroTarget MostHated
	{
		get { return mostHated; }
	}

	public override void init()
	{
		spawnPosition = scriptedEntity.pos;
		// The script is set up in the creature's first frame, after its spawner may have widened
		// the range (HoldoutDungeon's wave creatures: 1000); that range is kept.
		if (aggroRange <= 0f)
			aggroRange = CreatureData.aggroRange;
		if (!string.IsNullOrEmpty(CreatureData.sprite))
			SetAnimation(CreatureData.sprite);
		BaseCreature_OnInit();
	}

	public override void update()
	{
		if (!gc.net.IsClient)
		{
			FindTargets();
			FSM.Update();
		}
		if (scriptedEntity._killed)
			return;
		BaseCreature_Update();
		if (scriptedEntity._killed)
			return;
		MeetNearEntities();
		Animation anim = scriptedEntity.currentAnim;
		if (anim != null)
		{
			if (faceMostHated && mostHated != null)
				anim.flipX = mostHated.GetPosition().x > scriptedEntity.pos.x;
			else if (faceVelocity && scriptedEntity.vel.x != 0f)
				anim.flipX = scriptedEntity.vel.x > 0f;
		}
		if (scriptedEntity.useBossHealthBar && EGame.i.getLocalPlayer() != null && Vector2.Distance(EGame.i.getLocalPlayer().pos, scriptedEntity.pos) < Mathf.Max(aggroRange, 30f) * 2f)
			UIManager.UpdateBossBar(scriptedEntity.name, scriptedEntity.health, scriptedEntity.maxHealth);
	}

	private void FindTargets()
	{
		Entity self = scriptedEntity;
		float leash = Mathf.Max(aggroRange * 2f, 30f);
		foreach (AggroTarget t in hate.ToArray())
			if (!t.target.IsTargetable() || Vector2.Distance(t.target.GetPosition(), self.GetPosition()) > leash)
				RemoveHate(t);
		if (CreatureData.docile || aggroRange <= 0f || targetEntityTypeID == 0)
			return;
		foreach (Entity e in self.currentWorld.entities)
			if (e != self && e.factionID == targetFactionID && e.entityTypeID == targetEntityTypeID
				&& e.IsTargetable() && Vector2.Distance(e.GetPosition(), self.GetPosition()) <= aggroRange)
				AddHate(e, 0f);
	}

	private void MeetNearEntities()
	{
		Entity self = scriptedEntity;
		self.UpdateNearEntities();
		for (int i = 0; self.nearEntities[i] != null; i++)
		{
			Entity e = self.nearEntities[i];
			if (e.entityTypeID == EntityType.Projectile || e.entityTypeID == EntityType.Item || self._killed)
				continue;
			BaseCreature_OnCheck(e);
			if (e.factionID == targetFactionID && CreatureData.contactDamage > 0 && !CreatureData.docile && contactTimer.expired())
			{
				contactTimer.reset();
				e.receiveDamage(DamageType.Physical, CreatureData.contactDamage, self, DamageInfo.None, true);
			}
		}
	}

	/// <summary>Advances the animation; a new frame goes to the states (OnAnimationFrame).</summary>
	public void UpdateAnimation()
	{
		Animation anim = scriptedEntity.currentAnim;
		if (anim == null)
			return;
		anim.update();
		if (anim.CurrentFrame != lastFrame)
		{
			lastFrame = anim.CurrentFrame;
			FSM.Dispatch("OnAnimationFrame", animation, lastFrame, anim.loopCount);
		}
	}

	/// <summary>Plays the animation of that name (the data's, or one looping frame) from its start, keeping the facing.</summary>
	public void SetAnimation(string name)
	{
		if (name == null || name == animation)
			return;
		Entity self = scriptedEntity;
		Animation anim;
		if (!self.anims.TryGetValue(name, out anim))
			self.anims[name] = anim = new Animation(new AnimationSheet(name, 0, 0, "center"), 0.1f, null, true);
		anim.rewind();
		anim.loopCount = 0;
		if (self.currentAnim != null)
			anim.flipX = self.currentAnim.flipX;
		self.currentAnim = anim;
		animation = name;
		lastFrame = -1;
		BaseCreature_OnAnimationChange(name);
	}

	public void PlaySound(SoundData sound, bool atCreature)
	{
		gc.system.sound.Play(sound, scriptedEntity.pos);
	}

	/// <summary>The sound of that data GUID.</summary>
	public void PlaySound(string sound, bool atCreature)
	{
		PlaySound(EGame.i.getDatabase().getTangible<SoundData>(sound), atCreature);
	}

	// ------------------------------------------------------------ hate

	/// <summary>Adds to the hate toward the target (a new target counts from 0); the most hated may change.</summary>
	public void AddHate(IAggroTarget target, float amount)
	{
		if (target == null || target == scriptedEntity)
			return;
		AggroTarget entry = hate.Find(t => t.target == target);
		if (entry == null)
			hate.Add(entry = new AggroTarget { target = target });
		entry.hate += amount;
		PickMostHated();
	}

	/// <summary>Lowers every hate to at most amount; targets left at 0 or less are forgotten.</summary>
	public void ClearHate(double amount)
	{
		foreach (AggroTarget t in hate)
			t.hate = Mathf.Min(t.hate, (float)amount);
		hate.RemoveAll(t => t.hate <= 0f);
		PickMostHated();
	}

	private void RemoveHate(AggroTarget entry)
	{
		hate.Remove(entry);
		PickMostHated();
	}

	/// <summary>Forgets every target but this one (none: null).</summary>
	public void SetMostHated(IAggroTarget target)
	{
		hate.RemoveAll(t => t.target != target);
		if (target != null && hate.Count == 0)
			hate.Add(new AggroTarget { target = target, hate = 1f });
		ChangeMostHated(target);
	}

	/// <summary>The target of most hate becomes the most hated (on a tie the current one stays).</summary>
	private void PickMostHated()
	{
		AggroTarget best = null;
		foreach (AggroTarget t in hate)
			if (best == null || t.hate > best.hate || (t.hate == best.hate && t.target == mostHated))
				best = t;
		ChangeMostHated(best == null ? null : best.target);
	}

	private void ChangeMostHated(IAggroTarget target)
	{
		if (target == mostHated)
			return;
		IAggroTarget old = mostHated;
		mostHated = target;
		FSM.Dispatch("OnHateChange", old, target);
		BaseCreature_OnHateChange(old, target);
	}

	public AggroTarget[] GetAggroTargets()
	{
		return hate.ToArray();
	}

	// ------------------------------------------------------------ actions

	/// <summary>
	/// A shot of that projectile from config.position along config.muzzleForward at fireSpeed, for
	/// maxLifeTime seconds, owned by this creature; its damage is selectedAttackDamage when set.
	/// Null (and an error) without data.
	/// </summary>
	public nProjectile FireProjectile(ProjectileData data, ProjectileConfig config)
	{
		if (data == null)
		{
			Debug.LogError(scriptedEntity.name + ": no projectile data");
			return null;
		}
		nProjectileConfiguration c = data.configuration;
		if (selectedAttackDamage != 0 || config.lightRadius != 0f)
		{
			c = new nProjectileConfiguration();
			nProjectileConfiguration.CopyTo(ref data.configuration, ref c);
			if (selectedAttackDamage != 0)
				c.healthDamageAmount = selectedAttackDamage;
			if (config.lightRadius != 0f)
			{
				c.lightRadius = config.lightRadius;
				c.lightBrightness = config.brightness;
			}
		}
		Vector2 vel = config.muzzleForward.normalized * config.fireSpeed;
		float life = config.maxLifeTime > 0f ? config.maxLifeTime : 5f;
		return nProjectile.CreateProjectile(config.position, vel, life, scriptedEntity, c, scriptedEntity.currentWorld);
	}

	/// <summary>The dungeon room the creature is in (null outside dungeons).</summary>
	public DungeonRoom GetDungeonRoom()
	{
		EdgeAlternateWorld world = scriptedEntity.currentWorld as EdgeAlternateWorld;
		if (world == null || world.dungeonID == 0 || EGame.i.getOverworld() == null)
			return null;
		Dungeon dungeon = EGame.i.getOverworld().dungeonManager.GetDungeon(world.dungeonID);
		return dungeon == null ? null : dungeon.getRoom((byte)world.roomID);
	}

	/// <summary>Sets (or clears) a flag kept in the creature's custom data.</summary>
	public void SetFlag(string key, bool on)
	{
		Creature creature = (Creature)scriptedEntity;
		if (on)
			creature.customData.set(key, true);
		else
			creature.customData._data.Remove(key);
	}

	/// <summary>Creature messages go from the host to the clients that see it; single player has none to send to.</summary>
	public void SendMessage(NetOutgoingMessage msg, bool reliable)
	{
		if (gc.net != null && gc.net.IsServer)
			gc.net.SendEntityMessage(scriptedEntity, msg, reliable);
	}

	/// <summary>The creature left its world: the subclass's BaseCreature_onKill, its pawns go, the boss bar clears.</summary>
	public override void onKill()
	{
		BaseCreature_onKill();
		PawnManager.KillAll();
		Entity self = scriptedEntity;
		if (self.useBossHealthBar)
			UIManager.ClearBossBar();
		Debug.Log(self.name + (self.health > 0 ? " is gone" : " died"));
		if (self.health > 0)
			return;
		PlaySound(CreatureData.deathSound, true);
		if (deathEffect != null)
			self.currentWorld.spriteEffects.addEffect(EffectDepth.Foreground, deathEffect);
		if (!string.IsNullOrEmpty(CreatureData.gibSheet))
			self.currentWorld.overParticleManager.CreateGibEmitter(self.Center, CreatureData.gibSheet);
	}

	/// <summary>Health ran out (the creature is then killed).</summary>
	public virtual void murdered(Entity murderer)
	{
	}

	// ------------------------------------------------------------ hooks of the subclasses

	public virtual void BaseCreature_OnInit() { }
	public virtual void BaseCreature_Update() { }
	public virtual void BaseCreature_FixedUpdate() { }
	public virtual void BaseCreature_onKill() { }
	public virtual void BaseCreature_OnCheck(Entity other) { }
	public virtual void BaseCreature_OnHateChange(IAggroTarget oldTarget, IAggroTarget newTarget) { }
	public virtual void BaseCreature_OnStandingStateChange(bool newStandingState) { }
	public virtual void BaseCreature_OnAnimationChange(string newAnimation) { }
	public virtual void BaseCreature_OnCreateUpdate(NetOutgoingMessage msg) { }
	public virtual void BaseCreature_OnReceiveUpdate(NetIncomingMessage msg) { }
	public virtual void BaseCreature_OnReceiveMessage(NetIncomingMessage msg) { }

	/// <summary>A pawn of this creature was hit; returns the damage the pawn itself takes.</summary>
	public virtual int BaseCreature_OnPawnDamaged(Pawn pawn, int amount, Entity from)
	{
		return amount;
	}
}

using UnityEngine;

/// <summary>
/// What a player is and knows: attributes, research, upgrades, codex and quest log; and the
/// jetpack, which pushes the player up each frame while it is on.
/// </summary>
public class Stats
{
	private readonly PlayerEntity player;
	private bool packActive;

	public PlayerAttributes attributes;
	public Research research;
	public UpgradeSet upgradeSet;
	public Codex codex;
	public QuestLog quests;

	public Stats(PlayerEntity player)
	{
		this.player = player;
		attributes = PlayerAttributes.CreateDefaults();
		research = new Research(player);
		upgradeSet = new UpgradeSet(player);
		codex = new Codex();
		codex.Setup(player);
		quests = new QuestLog(player);
	}

	/// <summary>Turns the jetpack on (PlayerControl: Jump pressed in the air with gear in the base slot).</summary>
	public void ActivatePack()
	{
		packActive = true;
	}

	public void DeactivatePack()
	{
		packActive = false;
	}

	/// <summary>
	/// Each frame, before the physics step: the quests' update (QuestLog.Update); while the jetpack
	/// is on, it accelerates the player upward by JetpackThrust (against gravity) up to JetpackSpeed.
	/// It goes off when the base gear slot is emptied or the world forbids jetpacks.
	/// </summary>
	public void Update(float dt)
	{
		quests.Update();
		if (!packActive)
			return;
		if (player.Container.gear[(int)GearSlot.Base_Outfit].isEmpty() || (player.EOSWorld != null && !player.EOSWorld.allowJetpacks))
		{
			packActive = false;
			return;
		}
		float maxUp = attributes[PlayerAttribute.JetpackSpeed];
		player.vel.y -= attributes[PlayerAttribute.JetpackThrust] * dt;
		if (player.vel.y < -maxUp)
			player.vel.y = -maxUp;
	}

	/// <summary>Takes up to amount science XP (no more than there is).</summary>
	public void ConsumeScienceXP(int amount)
	{
		if (amount <= 0)
			return;
		float have = attributes[PlayerAttribute.ScienceXP];
		attributes[PlayerAttribute.ScienceXP] = Mathf.Max(0f, have - amount);
	}

	public void AddScienceXP(int amount)
	{
		if (amount <= 0)
			return;
		attributes[PlayerAttribute.ScienceXP] += amount;
	}
}

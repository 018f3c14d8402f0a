using UnityEngine;

/// <summary>
/// A player's holographic pet, spawned by HolopetFactory for the pet item in the gear's pet slot
/// (Container). It floats through the tiles and, while AutoMove is set, follows its owner over the
/// shoulder; its script (Factory "Holopets", the data's behaviour) runs each frame and takes
/// OnActivated when a player uses the pet. It speaks in the chat ("Name: line").
/// </summary>
[FactoryAttribute("Entities", "7")]
public class Holopet : Entity
{
	public PlayerEntity owner;
	public HolopetData holopetData;
	public ScriptedEntityBehaviour script;
	public bool AutoMove = true;
	public Speech Chat;
	private bool started;

	/// <summary>settings: a HolopetSettings.</summary>
	public Holopet(object settings)
	{
		HolopetSettings s = (HolopetSettings)settings;
		owner = s.owner;
		data = holopetData = s.data;
		script = s.script ?? new ScriptedEntityBehaviour();
		script.scriptedEntity = this;
		entityTypeID = EntityType.Holopet;
		factionID = owner.factionID;
		name = holopetData.name;
		size = holopetData.colliderSize;
		ignoreTerrain = ignoreGravity = ignoreDamage = true;
		maxVel = new Vector2(20f, 20f);
		foreach (AnimationInfo a in holopetData.animations)
			anims[a.name] = new Animation(new AnimationSheet(holopetData.sprite, 0, 0, "center"), a.frameTime, Animation.ToFrom(0, a.frames - 1), a.loop);
		currentAnim = anims.ContainsKey("idle") ? anims["idle"] : new Animation(new AnimationSheet(holopetData.sprite, 0, 0, "center"), 0.1f, null, true);
		Chat = new Speech(this);
	}

	/// <summary>The script's init on the first frame; then its update, and following the owner.</summary>
	public override void update()
	{
		if (!started)
		{
			started = true;
			script.init();
		}
		script.update();
		if (AutoMove && owner != null)
		{
			// Hovers a unit and a half behind the owner's head, at a speed of five times the gap.
			Vector2 spot = new Vector2(owner.pos.x + (owner.flip ? 1.5f : -1.5f), owner.pos.y - 1f);
			vel = (spot - pos) * 5f;
			currentAnim.flipX = owner.flip;
		}
		else if (vel.x != 0f)
			currentAnim.flipX = vel.x < 0f;
		currentAnim.update();
	}

	public override void draw()
	{
		script.draw();
		currentAnim.draw(pos.x, pos.y, color);
	}

	public override void Activate(PlayerEntity activator)
	{
		if (started)
			script.OnActivated(activator);
	}

	public override void kill()
	{
		if (_killed)
			return;
		_killed = true;
		if (started)
			script.onKill();
	}

	/// <summary>The pet's chat: a line spoken shows in the game's chat as "Name: line".</summary>
	public class Speech
	{
		private readonly Holopet pet;

		public Speech(Holopet pet)
		{
			this.pet = pet;
		}

		public void Speak(string line)
		{
			if (UIManager.v != null)
				UIManager.ChatPrint(pet.name + ": " + line);
		}
	}
}

/*
 * A cutting tool casts a beam from its owner's muzzle toward the aim point and, while the left
 * trigger is held, damages Formation terrain at the beam's end at a fixed interval. OnEquip sets
 * up the renderer, laser, sound data and overlay from ToolSawData. OnDraw recomputes the shared
 * target point and the laser each frame. OnUpdate reads that target to drive a looping cutting
 * sound and, on the local player's instance only, to apply damage once per cutTimer period. A
 * target of (-1, -1) written by OnDraw makes OnUpdate skip all work, and OnUnequip and OnExit
 * remove the laser and stop the sound.
 */
using UnityEngine;
[Factory("Tools", "ToolSaw")]
public class ToolSaw : Tool
{
	private SoundInstance cuttingSound;
	private SoundData cuttingSoundData;
	private ToolSawData sawData;
	private Laser laser;
	/// <summary>
	/// Minimum time between damage ticks in OnUpdate, 0.2 seconds.
	/// </summary>
	private Timer cutTimer = new Timer(0.2f);
	/// <summary>
	/// Written by OnDraw and read by OnUpdate; the value (-1, -1) means the beam is blocked before
	/// the muzzle.
	/// </summary>
	private Vector2 target = Vector2.zero;

	public ToolSaw()
	{
	}

	public override void OnEquip()
	{
		// OnDraw and OnUpdate rely on sawData, laser and cuttingSoundData, so this must run before
		// either of them.
		this.sawData = (ToolSawData)this.data;
		this.toolRenderer.offset = new Vector2(-0.3f, -0.3f);
		this.toolRenderer.pivot = new Vector2(-0.15f, -0.3f);
		this.toolRenderer.muzzle = new Vector2(2.5f, 0.2f);
		this.toolRenderer.setToolPart(ToolPart.Frame, "tools/saw/" + this.data.sprite);
		// The "lsr_drill" laser is used unless the data names its own laserFX.
		string guid = "lsr_drill";
		if (this.sawData.laserFX != string.Empty)
		{
			guid = this.sawData.laserFX;
		}
		this.laser = this.owner.EOSWorld.laserManager.AddLaser(EGame.i.getDatabase().getTangible<LaserData>(guid));
		this.cuttingSoundData = EGame.i.getDatabase().getTangible<SoundData>(this.sawData.cuttingSound);
		if (this.sawData.overlayFx != string.Empty)
		{
			// The overlay uses a 92 by 32 sheet anchored at center, plays frames 0 to 4 at 0.05
			// seconds each, and is built with stop set to false.
			AnimationSheet sheet = new AnimationSheet(this.sawData.overlayFx, 92, 32, "center");
			this.toolRenderer.setOverlayFX(sheet, 0.05f, new int[]
			{
				0,
				1,
				2,
				3,
				4
			}, false);
		}
	}

	public override void OnDraw()
	{
		// The laser is hidden first, so it shows only on frames that reach the trigger branch
		// below; every early return leaves it hidden.
		this.laser.SetVisible(false);
		if (this.owner.EOSWorld == null)
		{
			return;
		}
		if (!this.owner.EOSWorld.allowPlantRemove)
		{
			return;
		}
		float maxLength = this.sawData.length;
		Vector2 muzzlePosition = this.owner.GetMuzzlePosition();
		this.target = this.owner.GetTargetPosition();
		// The first ray starts behind the muzzle, pulled back along the forward direction by
		// muzzle.x (2.5 from OnEquip), so walls between the tool body and the muzzle are detected.
		Vector2 beamOrigin = muzzlePosition - this.owner.GetMuzzleForward() * this.toolRenderer.muzzle.x;
		Vector2 toTarget = this.target - beamOrigin;
		float hitDistance;
		Point hitTile;
		if (this.owner.EOSWorld.collisionMap.raycastTest(beamOrigin.x, beamOrigin.y, toTarget.x, toTarget.y, true, new CollisionTest(this.owner.EOSWorld.IsLaserPickBlocked), out hitDistance, out hitTile))
		{
			this.target = beamOrigin + toTarget.normalized * hitDistance;
			// If the hit lies closer to that rear origin than the muzzle does, the muzzle is
			// inside or behind an obstacle, so the sentinel is set and the beam is skipped.
			if (Vector2.Distance(beamOrigin, this.target) < Vector2.Distance(beamOrigin, muzzlePosition))
			{
				this.target.x = -1f;
				this.target.y = -1f;
				return;
			}
		}
		// Second pass: the beam runs from the muzzle itself, is capped at sawData.length, and is
		// then shortened to the raycast hit distance. For example, an aim point 15 units away with
		// length 10 is cut to 10, and a blocking tile at 6 cuts it to 6.
		toTarget = this.target - muzzlePosition;
		toTarget = Vector2.ClampMagnitude(toTarget, maxLength);
		this.target = toTarget + muzzlePosition;
		this.owner.EOSWorld.collisionMap.raycastTest(muzzlePosition.x, muzzlePosition.y, toTarget.x, toTarget.y, true, new CollisionTest(this.owner.EOSWorld.IsLaserPickBlocked), out hitDistance, out hitTile);
		toTarget = Vector2.ClampMagnitude(toTarget, hitDistance);
		this.target = toTarget + muzzlePosition;
		if (this.owner.LeftTriggerDown)
		{
			this.laser.SetVisible(true);
			// The end is flagged as a hit only when the foreground tile at the integer-converted
			// target coordinates is Formation.
			if (this.owner.EOSWorld.GetForeground((int)this.target.x, (int)this.target.y) == TerrainType.Formation)
			{
				this.laser.SetPosition(muzzlePosition.x, muzzlePosition.y, this.target.x, this.target.y);
				this.laser.SetEndHit(true);
			}
			else
			{
				this.laser.SetPosition(muzzlePosition.x, muzzlePosition.y, this.target.x, this.target.y);
				this.laser.SetEndHit(false);
			}
		}
	}

	public override void OnUpdate()
	{
		// The sentinel from OnDraw stops sound and damage while the muzzle is blocked.
		if (this.target.x == -1f && this.target.y == -1f)
		{
			return;
		}
		if (this.owner.EOSWorld == null)
		{
			return;
		}
		if (!this.owner.EOSWorld.allowPlantRemove)
		{
			return;
		}
		// The looping sound starts at volume 0.33 when the trigger is first held, follows the
		// owner while held, and is stopped and dropped on release so the next press starts a new
		// instance.
		if (this.cuttingSound == null && this.owner.LeftTriggerDown)
		{
			this.cuttingSound = gc.system.sound.Play(this.cuttingSoundData, true);
			this.cuttingSound.loop = true;
			this.cuttingSound.Volume = 0.33f;
		}
		if (this.cuttingSound != null && this.owner.LeftTriggerDown)
		{
			this.cuttingSound.Position = this.owner.pos;
		}
		if (this.cuttingSound != null && !this.owner.LeftTriggerDown)
		{
			this.cuttingSound.Stop();
			this.cuttingSound = null;
		}
		// Sound runs on every player's instance, but only the local player's instance applies
		// damage.
		if (EGame.i.getLocalPlayer() != this.owner)
		{
			return;
		}
		if (this.owner.LeftTriggerDown)
		{
			if (this.owner.EOSWorld.GetForeground((int)this.target.x, (int)this.target.y) == TerrainType.Formation)
			{
				if (this.cuttingSound != null)
				{
					this.cuttingSound.Volume = 1f;
				}
				// Damage is applied at most once per cutTimer period, passing the data's
				// damageApplied and dropMod values and the owner.
				if (this.cutTimer.expired())
				{
					this.owner.EOSWorld.formationManager.DamageFormation((int)this.target.x, (int)this.target.y, this.owner.EOSWorld, this.sawData.damageApplied, this.sawData.dropMod, this.owner);
					this.cutTimer.reset();
				}
			}
			else if (this.cuttingSound != null)
			{
				this.cuttingSound.Volume = 0.33f;
			}
		}
	}

	/// <summary>
	/// Unlike OnExit, unequipping also clears the renderer layers.
	/// </summary>
	public override void OnUnequip()
	{
		if (this.laser != null)
		{
			Laser.Remove(this.laser);
		}
		if (this.cuttingSound != null)
		{
			this.cuttingSound.Stop();
			this.cuttingSound = null;
		}
		this.toolRenderer.clear();
	}

	public override void OnExit()
	{
		if (this.laser != null)
		{
			Laser.Remove(this.laser);
		}
		if (this.cuttingSound != null)
		{
			this.cuttingSound.Stop();
			this.cuttingSound = null;
		}
	}
}

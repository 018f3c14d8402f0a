/*
 * Tool component named "Toxic Ammo" that, when equipped, sets its power and sound and adds a
 * rank-based bonus to the tool's Energy damage entry. Its projectile hooks add nothing beyond the
 * base behaviour.
 */
using UnityEngine;

	[SingletonSet("ToolComponents", "Toxic")]
	public class Toxic : ToolComponent
	{
		public Toxic()
		{
		}

		public override string[] BlackList
		{
			get
			{
				// A new empty array is returned on each call.
				return new string[0];
			}
		}

		public override string GetName(int rank)
		{
			return "Toxic Ammo";
		}

		public override string GetDescription(int rank)
		{
			// The bonus is rank times 1.35, truncated; rank 3 gives 4.05, shown as "Damage+4%".
			return "Damage+" + (int)(rank * 1.35f) + "%";
		}

		public override void OnEquipped(ToolComponentData data)
		{
			this.ComponentPower = 1 * data.rank;
			this.ComponentSound = "eos_tool_component_add_toxic";
			// The same truncated value the description shows is added to the Energy slot, so rank
			// 3 adds 4.
			data.tool.DamageByType[(int)DamageType.Energy] += (int)(data.rank * 1.35f);
		}

		public override void OnDamageTarget(ToolComponentData data, nProjectile projectile, Entity target)
		{
		}

		public override void OnCollideTerrain(ToolComponentData data, nProjectile projectile, TraceResult result)
		{
			base.OnCollideTerrain(data, projectile, result);
		}
	}

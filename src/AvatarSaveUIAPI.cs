using System;
using System.IO;

/// <summary>
/// The avatar (character) save slots on the main menu: a player's save is NAME.avatar in the
/// working folder (NAME the player's name): its attributes, what it holds (inventory, toolbar and
/// gear: each item as Item.Flush writes it), its codex (Codex.Flush) and
/// its status effects (StatusEffect.Flush). The page calls GetAvatarSaveList (the saves' names);
/// WorldSaveUIAPI's PlayWorldSave plays a world with it.
/// </summary>
public static class AvatarSaveUIAPI
{
	public const string Extension = ".avatar";

	public static void Bind()
	{
		UIManager.RegisterEvent("GetAvatarSaveList", new Func<string[]>(() => WorldSaveUIAPI.List(Extension)));
	}

	/// <summary>Writes the player's save.</summary>
	public static void Save(PlayerEntity player)
	{
		using (var writer = new BinaryWriter(File.Create(player.name + Extension))) {
			for (int i = 0; i < PlayerAttributes.COUNT; i++) {
				writer.Write(player.Stats.attributes[(PlayerAttribute)(byte)i]);
			}
			foreach (Sack sack in new Sack[] { player.Container.inventory, player.Container.toolbar, player.Container.gear }) {
				for (int i = 0; i < sack.Count; i++) {
					sack[i].Flush(writer);
				}
			}
			player.Stats.codex.Flush(writer);
			var effects = player.statusEffects.getAllActiveEffects();
			writer.Write(effects.Count);
			foreach (StatusEffect effect in effects) {
				writer.Write(effect.data.guid);
				effect.Flush(writer);
			}
		}
	}

	/// <summary>Gives the player back what its save (if there is one) holds.</summary>
	public static void Load(PlayerEntity player)
	{
		if (!File.Exists(player.name + Extension)) {
			return;
		}
		using (var reader = new BinaryReader(File.OpenRead(player.name + Extension))) {
			for (int i = 0; i < PlayerAttributes.COUNT; i++) {
				player.Stats.attributes[(PlayerAttribute)(byte)i] = reader.ReadSingle();
			}
			foreach (Sack sack in new Sack[] { player.Container.inventory, player.Container.toolbar, player.Container.gear }) {
				for (int i = 0; i < sack.Count; i++) {
					sack[i].Set(Item.Load(reader), false);
				}
			}
			player.Stats.codex.Load(reader);
			for (int n = reader.ReadInt32(); n > 0; n--) {
				StatusEffect effect = StatusEffect.Load(reader.ReadString(), reader);
				if (effect != null) {
					player.statusEffects.AddLoaded(effect);
				}
			}
		}
	}
}

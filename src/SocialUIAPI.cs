using System.Collections.Generic;

/// <summary>The social panel: the players in the overworld.</summary>
public static class SocialUIAPI
{
	public static void Bind()
	{
	}

	/// <summary>Sends the names of the overworld's players.</summary>
	public static void AllPlayers()
	{
		if (UIManager.v == null || EGame.i == null)
			return;
		EdgeOverworld overworld = EGame.i.getOverworld();
		var names = new List<string>();
		if (overworld != null && overworld.players != null)
		{
			foreach (PlayerEntity player in overworld.players)
			{
				if (player != null)
					names.Add(player.name);
			}
		}
		string[] list = names.ToArray();
		ThreadEvents.Main(() => {
			if (UIManager.v != null)
				UIManager.v.TriggerEvent("social.players", (object)list);
		});
	}
}

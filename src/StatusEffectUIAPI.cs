/// <summary>The local player's status effect icons: an effect goes to the page as its text.</summary>
public static class StatusEffectUIAPI
{
	public static void Bind()
	{
	}

	public static void AddStatusEffect(object effect)
	{
		Fire("statuseffect.add", effect);
	}

	/// <summary>Handler for StatusEffectContainer.onStatusEffectUpdated (an OnStatusEffectUpdated).</summary>
	public static void onStatusEffectUpdated(object effect)
	{
		Fire("statuseffect.update", effect);
	}

	static void Fire(string name, object effect)
	{
		if (effect != null)
			BannerTextUIAPI.Fire(name, effect.ToString());
	}
}

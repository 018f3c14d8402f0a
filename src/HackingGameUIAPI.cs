using System;

/// <summary>
/// The hacking mini-game panel. Activating a placeable a running hacking stage targets opens it
/// ("HackingGame.Start" NAME DIFFICULTY SECONDS); the page answers with the bound call
/// "HackingGame.Result" true or false. Won, the placeable is hacked (HackedPlaceable in its
/// events); time running out loses it ("HackingGame.End" false).
/// </summary>
public static class HackingGameUIAPI
{
	static Placeable target;
	static double endTime;

	public static void Bind()
	{
		UIManager.RegisterEvent("HackingGame.Result", new Action<bool>(OnResult));
	}

	public static void Start(Placeable placeable, int difficulty, int seconds)
	{
		if (UIManager.v == null || target != null)
			return;
		target = placeable;
		endTime = gc.system.Time + seconds;
		UIManager.v.TriggerEvent("HackingGame.Start", placeable.NameTag, difficulty, seconds);
	}

	public static void OnUpdate()
	{
		if (target != null && gc.system.Time > endTime)
			OnResult(false);
	}

	static void OnResult(bool success)
	{
		Placeable hacked = target;
		if (hacked == null)
			return;
		target = null;
		UIManager.v.TriggerEvent("HackingGame.End", success);
		if (success)
			hacked.world.predefinedEventManager.SendGameEvent(hacked.area[0].x, hacked.area[0].y, PredefinedEventGameEvents.HackedPlaceable, hacked);
	}
}

/// <summary>Shows where a blast goes off: a blast effect of the radius in the world, and a camera shake when it is the local player's world.</summary>
public static class BlastIndicator
{
	/// <summary>time: milliseconds the effect plays over (at least 0.4 s); ownerID: who set it off (-1: none).</summary>
	public static void SetIndicator(int radius, float x, float y, EdgeDynamicWorld world, int time, int ownerID = -1)
	{
		if (world == null)
			return;
		AnimationEffect blast = new AnimationEffect(x, y, "Fx/Blast", 32 * radius, 32 * radius, System.Math.Max(0.05f, time / 8000f), Animation.ToFrom(0, 7));
		world.spriteEffects.addEffect(EffectDepth.Foreground, blast);
		if (EGame.i != null && EGame.i.currentWorld == world)
			gc.system.ShakeCamera(radius * 0.1f, 0.3f);
	}
}

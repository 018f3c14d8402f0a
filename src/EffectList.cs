using System.Collections.Generic;

/// <summary>
/// The animation effects a placeable (or world) shows, by EffectDepth layer. update advances them
/// and drops those that are done.
/// </summary>
public class EffectList
{
	private readonly List<AnimationEffect>[] layers;

	public EffectList()
	{
		layers = new List<AnimationEffect>[EffectDepth.Count];
		for (int i = 0; i < layers.Length; i++)
			layers[i] = new List<AnimationEffect>();
	}

	/// <summary>depth is an EffectDepth value; others go to the last layer.</summary>
	public void addEffect(int depth, AnimationEffect effect)
	{
		if (effect == null)
			return;
		if (depth < 0 || depth >= layers.Length)
			depth = EffectDepth.Last;
		layers[depth].Add(effect);
	}

	public int Count
	{
		get {
			int n = 0;
			foreach (List<AnimationEffect> layer in layers)
				n += layer.Count;
			return n;
		}
	}

	public void update()
	{
		foreach (List<AnimationEffect> layer in layers)
		{
			for (int i = 0; i < layer.Count; i++)
				layer[i].update();
			layer.RemoveAll(e => e.done);
		}
	}

	/// <summary>Draws each layer in order at the holder's position (images draw nothing).</summary>
	public void draw(float x, float y)
	{
		foreach (List<AnimationEffect> layer in layers)
			foreach (AnimationEffect e in layer)
				if (e.visible && !e.done)
					e.draw(x + e.pos.x, y + e.pos.y);
	}

	public void Clear()
	{
		foreach (List<AnimationEffect> layer in layers)
			layer.Clear();
	}
}

using UnityEngine;

/// <summary>
/// A sprite animation played at a position (relative to whatever holds it, e.g. a placeable's
/// EffectList): frames[] are cells of the image, each shown frameTime seconds. A looping effect
/// runs until something sets done; a one-shot one sets done itself after its last frame.
/// </summary>
public class AnimationEffect
{
	public Vector2 pos;
	public string image;
	public int frameWidth;
	public int frameHeight;
	public float frameTime;
	public int[] frames;
	public bool loop;
	public bool done;
	public bool visible = true;
	public bool flipX;
	public bool flipY;
	public float alpha = 1f;
	public float angle;
	public Vector2 pivot;

	private int frameIndex;
	private float frameClock;

	public AnimationEffect(float x, float y, string image, int frameWidth, int frameHeight, float frameTime, int[] frames, bool loop = false)
	{
		this.pos = new Vector2(x, y);
		this.image = image;
		this.frameWidth = frameWidth;
		this.frameHeight = frameHeight;
		this.frameTime = frameTime;
		this.frames = (frames != null && frames.Length > 0) ? frames : new int[] { 0 };
		this.loop = loop;
	}

	/// <summary>The image cell shown now.</summary>
	public int CurrentFrame
	{
		get { return frames[frameIndex]; }
	}

	/// <summary>Jumps to the index'th entry of frames.</summary>
	public void setFrame(int index)
	{
		frameIndex = Mathf.Clamp(index, 0, frames.Length - 1);
		frameClock = 0f;
	}

	/// <summary>Advances by one game tick.</summary>
	public void update()
	{
		if (done)
			return;
		float dt = gc.system != null ? gc.system.tick : Time.deltaTime;
		if (frameTime <= 0f)
			return;
		frameClock += dt;
		while (frameClock >= frameTime && !done)
		{
			frameClock -= frameTime;
			if (frameIndex + 1 < frames.Length)
				frameIndex++;
			else if (loop)
				frameIndex = 0;
			else
				done = true;
		}
	}

	/// <summary>Images draw nothing in this build.</summary>
	public void draw(float x, float y)
	{
	}
}

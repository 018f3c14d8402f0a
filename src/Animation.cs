using UnityEngine;

/// <summary>
/// Frames of an AnimationSheet, each shown frameTime seconds of game time. A looping animation
/// starts over after its last frame (loopCount counts the rounds); a one-shot one stays on its
/// last frame (done).
/// </summary>
public class Animation
{
	public AnimationSheet sheet;
	public float frameTime;
	public int[] frames;
	public bool loop;
	public bool done;
	public int loopCount;
	public float alpha = 1f;
	public float angle;
	public bool flipX;
	public Vector2 pivot;

	private int frameIndex;
	private float clock;

	public Animation(AnimationSheet sheet, float frameTime, int[] frames, bool loop)
	{
		this.sheet = sheet;
		this.frameTime = frameTime;
		this.frames = frames != null && frames.Length > 0 ? frames : new int[] { 0 };
		this.loop = loop;
	}

	/// <summary>The frames from first to last, both included, in either direction.</summary>
	public static int[] ToFrom(int first, int last)
	{
		int[] frames = new int[Mathf.Abs(last - first) + 1];
		int step = last >= first ? 1 : -1;
		for (int i = 0; i < frames.Length; i++)
			frames[i] = first + i * step;
		return frames;
	}

	public int CurrentFrame
	{
		get { return frames[frameIndex]; }
	}

	/// <summary>The frame shown (CurrentFrame).</summary>
	public int frame
	{
		get { return CurrentFrame; }
	}

	/// <summary>Pausing it holds the animation on its frame (until it is reset).</summary>
	public Timer timer = new Timer(0);

	/// <summary>Shows the index'th of its frames (wrapped round), from its start.</summary>
	public void gotoFrame(int index)
	{
		frameIndex = ((index % frames.Length) + frames.Length) % frames.Length;
		clock = 0f;
		done = false;
	}

	/// <summary>Back to the first frame.</summary>
	public void rewind()
	{
		frameIndex = 0;
		clock = 0f;
		done = false;
	}

	/// <summary>Advances by one game tick.</summary>
	public void update()
	{
		if (done || frameTime <= 0f || timer.paused)
			return;
		clock += gc.system != null ? gc.system.tick : Time.deltaTime;
		while (clock >= frameTime && !done)
		{
			clock -= frameTime;
			if (frameIndex + 1 < frames.Length)
				frameIndex++;
			else if (loop)
			{
				frameIndex = 0;
				loopCount++;
			}
			else
				done = true;
		}
	}

	/// <summary>Images draw nothing in this build.</summary>
	public void draw(float x, float y, Color color)
	{
	}
}

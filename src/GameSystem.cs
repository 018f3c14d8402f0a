using UnityEngine;

/// <summary>
/// The game clock (seconds, advancing by one frame's tick unless paused), the view and the sound.
/// </summary>
public class GameSystem
{
	public double Time;
	public float tick = 1f / 60f;
	public float zoom = 16f;
	public float scale = 1f;
	public float tileFudge = 0.001f;
	public Camera defaultCamera;
	public SoundSystem sound = new SoundSystem();
	public bool paused;

	public GameSystem(Camera camera)
	{
		defaultCamera = camera;
	}

	public Vector2 WorldMousePosition
	{
		get { return defaultCamera.ScreenToWorldPoint(Input.mousePosition); }
	}

	/// <summary>The view follows the local player.</summary>
	public Vector2 WorldScreenCenter
	{
		get {
			PlayerEntity player = EGame.i != null ? EGame.i.getLocalPlayer() : null;
			return player != null ? player.pos : Vector2.zero;
		}
	}

	public void Update()
	{
		tick = UnityEngine.Time.deltaTime;
		if(!paused) {
			Time += tick;
		}
	}

	public void SetPause(bool pause)
	{
		paused = pause;
	}

	public void ShakeCamera(float magnitude, float time)
	{
	}
}

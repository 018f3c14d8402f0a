/// <summary>
/// One animation as data gives it ("animations": { "NAME": { "frames": 8, "frameTime": 0.1, "once": true } },
/// TangibleData.getAnimations): its frames 0 to frames - 1 of the sprite sheet, each frameTime seconds.
/// </summary>
public class AnimationInfo
{
	public string name;
	public int frames = 1;
	public float frameTime = 0.1f;
	public bool loop = true;
}

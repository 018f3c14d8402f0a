/// <summary>
/// An image cut into frames of width x height pixels; pivot names the point an animation of it is
/// drawn around ("center", ...). Images load nothing in this build.
/// </summary>
public class AnimationSheet
{
	/// <summary>The sheet's texture, named by its path (not loaded: 0 x 0).</summary>
	public UnityEngine.Texture2D image;
	public int width;
	public int height;
	public string pivot;

	public AnimationSheet(string image, int width, int height, string pivot)
	{
		this.image = new UnityEngine.Texture2D(0, 0) { name = image };
		this.width = width;
		this.height = height;
		this.pivot = pivot;
	}
}

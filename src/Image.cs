using UnityEngine;

/// <summary>
/// A sprite sheet. Art is not loaded in this build: an image keeps its path and the size it is
/// declared with, and its material draws nothing.
/// </summary>
public class Image
{
	public string path;
	public int width;
	public int height;
	public bool loaded;
	public Material material;
	public string shader;

	public Image()
	{
		material = new Material();
	}

	public Image(string path) : this()
	{
		this.path = path;
		if (material != null)
			material.name = path;
	}

	/// <summary>An image drawn with that shader.</summary>
	public Image(string path, string shader) : this(path)
	{
		this.shader = shader;
	}

	/// <summary>Draws the frame'th cell of the sheet (images draw nothing in this build).</summary>
	public void drawTile(float x, float y, int frame, int cellWidth, int cellHeight, float pivotX, float pivotY, bool flipX, bool flipY, float angle, float scale)
	{
	}

	/// <summary>Draws the whole image (images draw nothing in this build).</summary>
	public void draw(float x, float y, float pivotX, float pivotY, float scale)
	{
	}

	/// <summary>Draws the whole image turned by angle degrees, flipped as asked (images draw nothing in this build).</summary>
	public void draw(float x, float y, float pivotX, float pivotY, float angle, bool flipX, bool flipY)
	{
	}

	/// <summary>Loads the image at path (art is not loaded in this build: it is only marked loaded).</summary>
	public void load(string shader)
	{
		loaded = true;
	}

	public Image(string path, int width, int height) : this(path)
	{
		this.width = width;
		this.height = height;
		this.loaded = true;
	}
}

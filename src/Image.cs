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

	public Image(string path, int width, int height) : this(path)
	{
		this.width = width;
		this.height = height;
		this.loaded = true;
	}
}

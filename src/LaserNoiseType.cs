/// <summary>How LaserRenderer.DrawBeam pushes its quads off the beam line.</summary>
public enum LaserNoiseType
{
	RollingPerlin,
	SlidingPerlin,
	GrowingPerlin,
	Coswave,
	Sinwave,
	Bellwave
}

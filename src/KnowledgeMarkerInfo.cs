/// <summary>A marked rank on a research bar: where it sits (0..100 along the bar) and its tooltip.</summary>
public class KnowledgeMarkerInfo
{
	public float percentage;
	public ElementLayoutInfo tooltip;
}

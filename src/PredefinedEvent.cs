/// <summary>
/// An event placed in a world over a box of tiles (an area to clear, placeables to activate...).
/// Minimal for now: where it is, its data, and the goal text, condition text and completion the
/// task log shows.
/// </summary>
public class PredefinedEvent
{
	public EdgeDynamicWorld world;
	public TangibleData data;
	public Point position;
	public Point size;
	public string goal = "";
	public string conditional = "";
	public bool complete;

	public PredefinedEvent(EdgeDynamicWorld world, TangibleData data, Point position, Point size)
	{
		this.world = world;
		this.data = data;
		this.position = position;
		this.size = size;
	}

	/// <summary>The top-left tile of the event's box.</summary>
	public Point GetPosition()
	{
		return position;
	}

	/// <summary>The box's width and height in tiles.</summary>
	public Point GetSize()
	{
		return size;
	}

	public string GetGoal()
	{
		return goal;
	}

	public string GetConditional()
	{
		return conditional;
	}

	public bool IsComplete()
	{
		return complete;
	}

	/// <summary>A game event in its box (PredefinedEventManager); its stages handle them, and it has none yet.</summary>
	public virtual void OnGameEvent(PredefinedEventGameEvents gameEvent, object parameter)
	{
	}
}

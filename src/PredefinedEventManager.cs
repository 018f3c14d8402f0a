using System.Collections.Generic;

/// <summary>The predefined events of a world; game events at a tile go to the events whose box holds it.</summary>
public class PredefinedEventManager
{
	public List<PredefinedEvent> events = new List<PredefinedEvent>();

	public void SendGameEvent(int x, int y, PredefinedEventGameEvents gameEvent, object parameter)
	{
		foreach (PredefinedEvent evt in events.ToArray())
		{
			Point p = evt.GetPosition(), size = evt.GetSize();
			if (!evt.IsComplete() && x >= p.x && y >= p.y && x < p.x + size.x && y < p.y + size.y)
				evt.OnGameEvent(gameEvent, parameter);
		}
	}
}

/*
 * Collects event markers, optionally filtered, and draws three rotating arrows around each one.
 * Filters registered with AddCheckMarkEvent decide in add whether a marker is kept; reset clears
 * the list, and draw renders it as GL quads.
 */
using UnityEngine;

public delegate bool OnCheckMark(IEventMarker marker);

public class EventMarkerRenderer {

	event OnCheckMark onCheckMarked;
	System.Delegate[] delegates;

	BetterList<IEventMarker> eventMarkers = new BetterList<IEventMarker>();

	Image arrowMarker;

	float rotationTimer = 0;

	/// <summary>
	/// A reused argument array for the reflective filter calls, so add allocates none per marker.
	/// </summary>
	object[] parameter = new object[] { null };

	public EventMarkerRenderer()
    {
		arrowMarker = new Image("Art/ArrowMarker");
    }

	public void AddCheckMarkEvent(OnCheckMark onCheckMarked)
    {
		this.onCheckMarked += onCheckMarked;
		// Caches the invocation list so add() can call each filter in turn.
		delegates = this.onCheckMarked.GetInvocationList();
	}

	public void add(IEventMarker marker)
    {

		// With no filter registered every marker is kept; otherwise the first filter that returns
		// true keeps it, and later filters are not called.
		if (onCheckMarked != null)
        {
			bool used = false;
			parameter[0] = marker;

			for (int i = 0; i < delegates.Length; i++)
			{
				bool accepted = (bool)delegates[i].Method.Invoke(delegates[i].Target, parameter);
				if (accepted)
				{
					used = true;
					break;
				}
			}

			if (!used)
				return;
		}

		eventMarkers.Add(marker);

	}

	public void reset()
    {
		eventMarkers.Clear();
	}

	public void draw(int xstart, int ystart, int xrange, int yrange)
    {

		// Grows by two units per second of frame time; AngleToVector reads it as radians.
		rotationTimer += Time.deltaTime * 2f;

		// All arrow sprites are drawn as quads in one batch.
		GL.Begin(GL.QUADS);
		GL.Color(Color.white);
		for(int i = 0; i < eventMarkers.size; i++)
        {
			IEventMarker eventMarker = eventMarkers[i];
			Vector2 middle = eventMarker.GetPosition();

			float radius = 3f;
			
			for(int j = 0; j < 3; j++)
			{
				// The three arrows take offsets of 0, 90 and 180 added to the shared angle, each 3
				// units from the marker.
				float angle = rotationTimer + (j * 90);

				Vector2 position = middle + (AngleToVector(angle) * radius);

				arrowMarker.draw(position.x, position.y, 0, 0, (angle * Mathf.Rad2Deg) + 90, false, false);
			}
			
		}
		GL.End();
	}

	/// <summary>
	/// For example, angle 0 gives (1,0).
	/// </summary>
	public Vector2 AngleToVector(float angle)
    {
		return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
    }

}

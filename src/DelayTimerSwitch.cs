/*
 * Stores a delay choice for a placeable: DelayIndex is saved and loaded through custom data and
 * sets a paused SwitchTimer on placement or world ready.
 */
using UnityEngine;

using f=CleverLocalize.Lookup;

[Factory("Placeables", "DelayTimerSwitch")]
public class DelayTimerSwitch : PlaceableScript
{
	/// <summary>
	/// Selectable delays in seconds; DelayIndex indexes this table and must stay within 0 to 4.
	/// </summary>
	private float[] DelaySeconds = new float[5] { 0.12f, 0.25f, 0.5f, 1f, 2f };
	private int DelayIndex = 0;
	private int NextDelayIndex = 0;
	private Timer SwitchTimer = new Timer(0);
	private bool On = false;

	public override void OnPostLoad()
	{
		this.placeable.customData.get(f.S.A.get( "24835CC4" ), out DelayIndex);
	}
	
	public override void OnPreSave()
	{
		this.placeable.customData.set(f.S.A.get( "24835CC4" ), DelayIndex);
	}

	public override void OnPlaced( PlayerEntity placer )
	{
		SwitchTimer.set(DelaySeconds[DelayIndex]);
		SwitchTimer.pause();
	}

	public override void OnWorldReady()
	{
		SwitchTimer.set(DelaySeconds[DelayIndex]);
		SwitchTimer.pause();
	}
    
	public override void OnUpdate()
	{
	}
	
	/// <summary>
	/// Cycles 0, 1, 2, 3, 4, 0, wrapping before use so DelayIndex stays within 0 to 4; the timer
	/// keeps its old length until the next OnPlaced or OnWorldReady.
	/// </summary>
	public override void OnActivate(PlayerEntity activator)
	{
		if(NextDelayIndex > 4)
		{
			NextDelayIndex = 0;
		}
		DelayIndex = NextDelayIndex;
		NextDelayIndex++;
	}
}

/// <summary>
/// A state of an FSM. A state declares, without override, any of doEnter(fsm, agent),
/// doExecute(fsm, agent), doExit(fsm, agent), OnHateChange(fsm, agent, old, new),
/// collideTerrain(fsm, agent, trace), OnAnimationFrame(fsm, agent, name, frame, loop), its agent
/// parameter typed as the concrete agent class; the FSM finds them by name.
/// </summary>
public class FState<T> where T : class
{
}

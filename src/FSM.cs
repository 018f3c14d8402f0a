using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// A state machine of an agent: a current state and a global state that runs beside it. Each
/// hook is called by name on the state's own class (see FState) with the fsm, the agent and the
/// hook's arguments; a state without that hook, or whose agent parameter does not take this agent,
/// is skipped.
/// </summary>
public class FSM<T> where T : class
{
	public T agent;
	public FState<T> CurrentState, PreviousState, GlobalState;
	private static readonly Dictionary<string, MethodInfo> hooks = new Dictionary<string, MethodInfo>();

	public FSM(T agent)
	{
		this.agent = agent;
	}

	public void ChangeState(FState<T> state)
	{
		if (state == null)
			return;
		Call(CurrentState, "doExit");
		PreviousState = CurrentState;
		CurrentState = state;
		Call(state, "doEnter");
		// A state entered while its creature already hates a target hears of that target.
		BaseCreature creature = agent as BaseCreature;
		if (creature != null && creature.MostHated != null && CurrentState == state)
			Call(state, "OnHateChange", null, creature.MostHated);
	}

	public void SetGlobalState(FState<T> state)
	{
		Call(GlobalState, "doExit");
		GlobalState = state;
		Call(state, "doEnter");
	}

	/// <summary>doExecute of the global state, then of the current one.</summary>
	public void Update()
	{
		Call(GlobalState, "doExecute");
		Call(CurrentState, "doExecute");
	}

	/// <summary>Calls the hook on the global state and then the current one.</summary>
	public void Dispatch(string hook, params object[] args)
	{
		Call(GlobalState, hook, args);
		Call(CurrentState, hook, args);
	}

	private void Call(FState<T> state, string hook, params object[] args)
	{
		if (state == null)
			return;
		Type type = state.GetType();
		string key = type.FullName + "." + hook;
		MethodInfo method;
		if (!hooks.TryGetValue(key, out method))
		{
			method = type.GetMethod(hook, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (method != null && method.GetParameters().Length != args.Length + 2)
				method = null;
			hooks[key] = method;
		}
		if (method == null || !method.GetParameters()[1].ParameterType.IsInstanceOfType(agent))
			return;
		object[] all = new object[args.Length + 2];
		all[0] = this;
		all[1] = agent;
		args.CopyTo(all, 2);
		try
		{
			method.Invoke(state, all);
		}
		catch (TargetInvocationException e)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}
}

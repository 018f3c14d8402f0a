using System.Collections.Generic;

/// <summary>
/// A placeable's power node (PIOS): named inputs and outputs, and links from its outputs to other
/// nodes' inputs. Its behaviour, when its data names one, decides what a changed input does; a
/// plain node is powered while any input is, and passes its power on through all its links.
/// </summary>
public class PIOSNode
{
	public Placeable placeable;
	public TangibleData data;
	public PIOSBehaviour behaviour;
	private bool powered;
	private readonly Dictionary<string, bool> inputs = new Dictionary<string, bool>();
	private readonly Dictionary<string, bool> outputs = new Dictionary<string, bool>();
	public readonly List<(string output, PIOSNode target, string input)> links = new List<(string, PIOSNode, string)>();

	public PIOSNode(Placeable placeable, string dataGUID)
	{
		this.placeable = placeable;
		data = EGame.i != null ? EGame.i.getDatabase().getTangible<TangibleData>(dataGUID) : null;
		string name = null;
		if (data != null)
			TangibleData.getString(data.rootJson, "behaviour", out name);
		if (name != null)
		{
			behaviour = Factory.Create<PIOSBehaviour>("PIOSBehaviour", name);
			if (behaviour == null)
				UnityEngine.Debug.LogError("PIOS node " + dataGUID + ": no behaviour " + name);
		}
		if (behaviour != null)
			behaviour.OnCreated(this);
	}

	public bool Powered
	{
		get { return powered; }
	}

	public bool IsInputPowered(string name)
	{
		bool on;
		return inputs.TryGetValue(name, out on) && on;
	}

	public bool IsOutputPowered(string name)
	{
		bool on;
		return outputs.TryGetValue(name, out on) && on;
	}

	public void SetPowered(bool on)
	{
		powered = on;
		if (behaviour == null)
			foreach (var link in links.ToArray())
				SetPoweredOutput(link.output, on);
	}

	/// <summary>Switches an input (a link into it, or a source); nothing happens when it is already so.</summary>
	public void SetInputPowered(string name, bool on)
	{
		if (IsInputPowered(name) == on)
			return;
		inputs[name] = on;
		if (behaviour != null)
			behaviour.OnInputPowerChanged(this, name, on);
		else
			SetPowered(inputs.ContainsValue(true));
	}

	/// <summary>Switches an output, and the inputs linked to it.</summary>
	public void SetPoweredOutput(string name, bool on)
	{
		outputs[name] = on;
		foreach (var link in links.ToArray())
			if (link.output == name)
				link.target.SetInputPowered(link.input, on);
	}

	/// <summary>Links an output to another node's input, which takes the output's state.</summary>
	public void Link(string output, PIOSNode target, string input)
	{
		links.Add((output, target, input));
		target.SetInputPowered(input, behaviour == null ? powered : IsOutputPowered(output));
	}
}

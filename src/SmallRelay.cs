/*
 * Relays power through a node: each of three named inputs drives its own output, and the node
 * counts as powered while any input is.
 */
using f = CleverLocalize.Lookup;
using Craft.Buildings;

[Factory("PIOSBehaviour", "SmallRelay")]
public class SmallRelay : PIOSBehaviour {
	private PIOSNode node;
	private bool localBit;

	public SmallRelay() {
	}
	public override void OnCreated(PIOSNode node) {
		this.node = node;
	}

	public override void OnLoaded(PIOSNode node) {
		this.node = node;
		localBit = this.node.Powered;
	}

	public override void OnInputPowerChanged(PIOSNode node, string linkNickName, bool powered) {
		bool starboardPower = node.IsInputPowered(f.S.A.jw(-1342748711));
		bool portPower = node.IsInputPowered(f.S.A.jw(-1342748694));
		bool bitPower = node.IsInputPowered(f.S.A.jw(-1342732274));
		// All three inputs are re-read on every change, ignoring the powered argument, so each
		// output mirrors the current input state.
		node.SetPowered(starboardPower || portPower || bitPower);
		node.SetPoweredOutput(f.S.A.jw(-1342748673), starboardPower);
		node.SetPoweredOutput(f.S.A.jw(-1342732230), portPower);
		node.SetPoweredOutput(f.S.A.jw(-1342732209), bitPower);
	}
}

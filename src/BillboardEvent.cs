/// <summary>What happened to a listing of the billboard (TaskUIAPI.OnBillboardEvent).</summary>
public enum BillboardEvent
{
	Added,
	Remove,
	Accept
}

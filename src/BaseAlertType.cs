/// <summary>What a base alert (CommandCenter.OnAlert) is about.</summary>
public enum BaseAlertType
{
	Attack,
	PowerLost
}

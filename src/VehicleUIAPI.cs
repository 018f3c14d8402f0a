/// <summary>The vehicle panel. Vehicles drive through their own controls; the page calls nothing here yet.</summary>
public static class VehicleUIAPI
{
	public static void Bind()
	{
	}
}

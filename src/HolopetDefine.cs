/// <summary>
/// Registers an empty item define named HolopetDefine in the ItemDefines set.
/// </summary>
[SingletonSet("ItemDefines","HolopetDefine")]
public class HolopetDefine : ItemDefine
{
	
}

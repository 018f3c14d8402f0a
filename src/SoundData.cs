/*
 * Tangible data of type "sound", with no fields beyond those TangibleData reads.
 */
using LitJson;

[FactoryAttribute("Tangibles", "sound")]
public class SoundData : TangibleData
{
	public SoundData(JsonData data) : base(data)
	{
	}
}

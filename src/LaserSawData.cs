/*
 * Holds data for a laser-saw tool read from JSON. The base ToolData constructor runs first, then
 * each of four fields is read through a TangibleData getter. A key missing from the JSON takes a
 * fallback set in the constructor, which can differ from the field initializer: damageApplied
 * falls back to 5 rather than 0, and dropMod to 0 rather than 5. cutTimer is never read from JSON.
 */
using UnityEngine;
using LitJson;


[FactoryAttribute("Tangibles", "LaserSaw")]
public class LaserSawData : ToolData
{
    public int damageApplied = 0;
    public float length = 10;
    public float cutTimer = 0;
    public int dropMod = 5;
    public string overlayFx = string.Empty;

    /// <summary>
    /// A field missing from the data gets its fallback.
    /// </summary>
    public LaserSawData(JsonData json) : base(json)
    {
        if (!TangibleData.getInt(json, "damageApplied", out damageApplied))
        {
            damageApplied = 5;
        }
        if (!TangibleData.getFloat(json, "length", out length))
        {
            length = 10;
        }
        if (!TangibleData.getInt(json, "dropMod", out dropMod))
        {
            dropMod = 0;
        }
        if (!TangibleData.getString(json, "overlayFx", out overlayFx))
        {
            overlayFx = "Fx/1";
        }
    }
}

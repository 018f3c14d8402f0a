/*
 * Tracks whether the station stands on a built background wall. CheckTile sets CanWork from the
 * background terrain at the placeable's middle, and the load, save, world-ready and placement
 * hooks all rerun it. CanWork is also stored in customData under "isDone", but OnPostLoad
 * recomputes it right after reading it.
 */
using UnityEngine;

[Factory("Placeables", "MedicalStation")]
public class MedicalStation : PlaceableScript
{
    bool CanWork;
    Timer HealTimeDelay = new Timer(0d);
    float HealTime = 7f;

    Entity[] nearEntities	= new Entity[12];

    public override void OnInit()
    {
    }

    public override void OnPostLoad()        
    {
	    placeable.customData.get<bool>("isDone",out CanWork); 
        CheckTile();
     }

     public override void OnPreSave()        
     {
         // The flag is written before CheckTile runs, so the saved value is the one from the
         // previous check.
         placeable.customData.set("isDone",CanWork);
        CheckTile();	
     }

     public override void OnWorldReady()
     {
        CheckTile();
        base.OnWorldReady();
     }

     public override void OnPlaced(PlayerEntity placer)
     {
        CheckTile();
     }

     public override void OnVisibleUpdate()
     {
        base.OnVisibleUpdate();
     }

     /// <summary>
     /// Only the listed Structure backgrounds enable the station; any other background clears
     /// CanWork. The middle coordinates are truncated to ints, so 12.7 becomes 12.
     /// </summary>
     public void CheckTile()
     {
        TerrainType currentBack = placeable.world.GetBackground((int)(placeable.Middle.x),(int)(placeable.Middle.y));
        switch (currentBack)
        {
            case TerrainType.StructureDirt:
                CanWork = true;
                break;
            case TerrainType.StructureClay:
                CanWork = true;
                break;
            case TerrainType.StructureMud:
                CanWork = true;
                break;

            case TerrainType.StructureRock:
                CanWork = true;
                break;

            case TerrainType.StructureIce:
                CanWork = true;
                break;

            case TerrainType.StructureAluminum:
                CanWork = true;
                break;
            case TerrainType.StructureTitanium:
                CanWork = true;
                break;

            case TerrainType.StructureUranium:
                CanWork = true;
                break;

            case TerrainType.StructurePromethium:
                CanWork = true;
                break;

            case TerrainType.StructureRadium:
                CanWork = true;
                break;

            case TerrainType.StructureDarkMatter:
                CanWork = true;
                break;

            case TerrainType.StructureBiomass:
                CanWork = true;
                break;
                
            default:
                CanWork = false;
                break;
        }
     }
}

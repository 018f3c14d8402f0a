/*
 * Spawn settings for NPCs, adding nothing to ScriptedEntitySettings.
 */
using UnityEngine;

public class NPCSettings : ScriptedEntitySettings
{
    public NPCSettings()
    {
    }
}

/// <summary>
/// Sets up a fixed pylon creature that cannot be damaged and adds a light where it stands. init
/// makes it invulnerable, fixed in place and unaffected by terrain or knockback, with a 1 by 5 box.
/// update adds the light once the entity has a world, onKill removes it, and activating it plays
/// its "attack" animation.
/// </summary>
[FactoryAttribute("Creatures", "TerraformPylon")]
public class TerraformPylon : ScriptedEntityBehaviour {
    public override void init() {
        scriptedEntity.ignoreDamage = true;
        scriptedEntity.collides = Collides.Fixed;
        scriptedEntity.ignoreTerrain = true;
        (scriptedEntity as Creature).allowKnockback = false;
        (scriptedEntity as Creature).allowAutoCleanup = false;
        scriptedEntity.health = 1;
        scriptedEntity.maxHealth = 1;
        // The offset moves half a unit and two and a half units back, which is half of the new 1
        // by 5 size on each axis.
        scriptedEntity.offset.x -= 0.5f;
        scriptedEntity.offset.y -= 2.5f;
        scriptedEntity.size.x = 1f;
        scriptedEntity.size.y = 5f;
    }

    /// <summary>
    /// Created once, in the first update that finds a world, and cleared on kill so it is not
    /// removed twice.
    /// </summary>
    DynamicPointLight light;

    public override void update() {
        if(light == null && scriptedEntity.EOSWorld != null) {
            light = scriptedEntity.EOSWorld.nLighting.CreatePointLight(scriptedEntity.pos, 8, 1f);
        }
    }

    public override void onKill() {
        if(light != null) {
            // Uses the entity's world at the time of the kill to remove the light.
            scriptedEntity.EOSWorld.nLighting.RemoveLightSource(light);
        }
        light = null;
    }

    public override void OnActivated(PlayerEntity activator) {
        scriptedEntity.currentAnim = scriptedEntity.anims["attack"];
    }

}

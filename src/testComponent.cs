/// <summary>
/// A tool component registered as "test". It has an empty blacklist, the same name and description
/// at every rank, and does nothing when equipped or when it hits a target.
/// </summary>
[SingletonSetAttribute("ToolComponents", "test")]
public class testComponent : ToolComponent {

    public override string[] BlackList {
        get {
            return new string[] { };
        }
    }

    public override string GetName(int rank) {

        return "Unnamed Blade";
    }
    public override string GetDescription(int rank) {
        return "Does a bunch of stuff when you hit a monster with a blade. Proc chance scales with the level of the blade. I'm too lazy to make life easier for ya.";
    }

    public override void OnEquipped(ToolComponentData data) {
    }

    public override void OnDamageTarget(ToolComponentData data, nProjectile projectile, Entity target) {
    }
}

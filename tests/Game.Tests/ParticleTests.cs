using LitJson;
using UnityEngine;
using Xunit;

/// <summary>The particle manager in process, its clock stepped by hand.</summary>
public class ParticleTests
{
    [Fact]
    public void AParticleLivesItsWholeLifeTime()
    {
        gc.system = new GameSystem(null);
        gc.net = new ENet();
        var data = new ParticleEmitterData(JsonMapper.ToObject("{\"guid\":\"p\",\"lifeTime\":1,\"sprite\":\"dot\"}"));
        var manager = new EParticleManager(null, 1);
        manager.SpawnParticles(1, 1f, "dot", Vector2.zero, Vector2.one, data);

        // With room for one particle, a new one can be had only once the first has died.
        for (int frame = 0; frame < 45; frame++)
        {
            gc.system.Time += 1.0 / 60;
            manager.Update();
        }
        Assert.Null(manager.CreateParticle(0));
        for (int frame = 0; frame < 30; frame++)
        {
            gc.system.Time += 1.0 / 60;
            manager.Update();
        }
        Assert.NotNull(manager.CreateParticle(0));
    }
}

/*
 * Drives WaveManager through the stub engine's frame loop and checks its phases, spawning,
 * pooling, per-wave scaling, kill counting and single-instance rule. Each test gets a fresh
 * manager from Program.BuildScene with no spawn points, and Dispose destroys the zombies still in
 * play and the manager's GameObject.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One class, so tests that share the engine's scene never run at once.
public class WaveManagerTests : System.IDisposable
{
    private readonly WaveManager manager = Program.BuildScene();

    public void Dispose()
    {
        foreach (Health zombie in InPlay())
        {
            Object.Destroy(zombie.gameObject);
        }

        Object.Destroy(manager.gameObject);
    }

    /// <summary>
    /// Inactive GameObjects are skipped, so the kept-out prefab and zombies deactivated at zero HP
    /// are not returned.
    /// </summary>
    private static Health[] InPlay() => Object.FindObjectsOfType<Health>();

    private static void KillAll()
    {
        // 1000 damage is more than any max HP these tests reach, and the frame lets the manager
        // see the deaths.
        Program.Hit(1000);
        MonoBehaviour.RunFrame();
    }

    [Fact]
    public void StartWaveKeyStartsTheNextWaveOnlyInTheBuildPhase()
    {
        int started = 0;
        manager.WaveStarted += wave => started = wave;

        MonoBehaviour.RunFrame("x");
        Assert.Equal(0, manager.CurrentWave);

        MonoBehaviour.RunFrame("space");
        Assert.Equal(1, started);
        Assert.Equal(WaveManager.Phase.Combat, manager.CurrentPhase);

        // During combat neither the key nor a direct call starts wave 2, so the wave and its three
        // zombies stay.
        MonoBehaviour.RunFrame("space");
        manager.StartNextWave();
        Assert.Equal(1, manager.CurrentWave);
        Assert.Equal(3, manager.ZombiesAlive);
    }

    [Fact]
    public void ZombiesSpawnAtARandomPointOrTheManagerAndDeadOnesAreReused()
    {
        Transform point = new GameObject().transform;
        point.position = new Vector3 { x = 5 };
        manager.transform.position = new Vector3 { x = 1, z = 3 };
        // The null point is expected to fall back to the manager's position, giving the two
        // distinct positions (1, 0, 3) and (5, 0, 0).
        Program.SetField(manager, "spawnPoints", new[] { point, null });
        Program.SetField(manager, "baseZombieCount", 40);

        manager.StartNextWave();
        Health[] first = InPlay();
        Assert.Equal(new[] { manager.transform.position, point.position }, first.Select(h => h.transform.position).Distinct().OrderBy(p => p.x));

        KillAll();
        Program.SetField(manager, "spawnPoints", null);
        manager.StartNextWave();
        Health[] second = InPlay();
        // 40 for wave 1 plus 2 for wave 2, the same growth as the 3, 5, 7 below.
        Assert.Equal(42, second.Length);
        Assert.All(first, zombie => Assert.Contains(zombie, second));
        // With no spawn points at all, every zombie, reused or new, appears at the manager's
        // position.
        Assert.All(second, zombie => Assert.Equal(manager.transform.position, zombie.transform.position));
    }

    [Fact]
    public void WithoutAPrefabTheWaveClearsOnItsFirstCombatFrame()
    {
        int cleared = 0;
        manager.WaveCleared += wave => cleared = wave;
        Program.SetField(manager, "zombiePrefab", null);

        manager.StartNextWave();
        Assert.Equal(0, manager.ZombiesAlive);

        MonoBehaviour.RunFrame();
        Assert.Equal(1, cleared);
        Assert.Equal(WaveManager.Phase.Build, manager.CurrentPhase);
    }

    [Fact]
    public void EachWaveScalesItsZombiesOnceAndStartsThemAtFullHp()
    {
        // Expected growth per wave is two more zombies, 20 more HP and 1.5 more damage, so wave 3
        // wants 7 zombies at 140 HP and 13 damage, reused ones included.
        int count = 3;
        float hp = 100;
        float damage = 10;

        // Waves 2 and 3 reuse the zombies killed in the wave before.
        for (int wave = 1; wave <= 3; wave++)
        {
            manager.StartNextWave();
            Assert.Equal(count, InPlay().Length);

            foreach (Health zombie in InPlay())
            {
                zombie.gameObject.TryGetComponent(out ZombieCombat combat);
                Assert.Equal(hp, zombie.MaxHpStat.Value, 3);
                Assert.Equal(hp, zombie.CurrentHp, 3);
                Assert.Equal(damage, combat.DamageStat.Value, 3);
            }

            KillAll();
            count += 2;
            hp += 20;
            damage += 1.5f;
        }
    }

    [Fact]
    public void EachDeathCountsOnceAndTheLastClearsTheWave()
    {
        int cleared = 0;
        manager.WaveCleared += wave => cleared = wave;
        manager.StartNextWave();
        Health[] zombies = InPlay();

        zombies[0].TakeDamage(1000);
        MonoBehaviour.RunFrame();
        MonoBehaviour.RunFrame();
        // A second frame after the same death must not count it again.
        Assert.Equal(1, manager.ZombiesKilled);

        Object.Destroy(zombies[1].gameObject);
        MonoBehaviour.RunFrame();
        Assert.Equal(1, manager.ZombiesKilled);
        // A destroyed zombie leaves the alive count but is not a kill, and the wave stays open.
        Assert.Equal(1, manager.ZombiesAlive);
        Assert.Equal(0, cleared);

        zombies[2].TakeDamage(1000);
        MonoBehaviour.RunFrame();
        Assert.Equal(2, manager.ZombiesKilled);
        Assert.Equal(1, cleared);
        Assert.Equal(WaveManager.Phase.Build, manager.CurrentPhase);
    }

    [Fact]
    public void ASecondManagerDestroysItsOwnGameObject()
    {
        GameObject second = new GameObject();
        second.AddComponent<WaveManager>();
        // Destroyed Objects compare equal to null through the stub's == operator.
        Assert.True(second == null);
        Assert.Same(manager, WaveManager.Instance);

        Object.Destroy(manager.gameObject);
        Assert.Null(WaveManager.Instance);
    }
}

using System.Reflection;
using UnityEngine;

/// <summary>
/// Does the engine's part for WaveManager: builds the scene, then runs one frame per line of
/// standard input. A line names a key that goes down in that frame; "hit N" first deals N damage
/// to every zombie in play.
/// </summary>
public static class Program
{
    /// <summary>Builds a zombie prefab, kept out of play, and a WaveManager that spawns it at these points.</summary>
    public static WaveManager BuildScene(params Transform[] spawnPoints)
    {
        GameObject prefab = new GameObject();
        prefab.SetActive(false);
        prefab.AddComponent<Health>();
        prefab.AddComponent<ZombieCombat>();

        WaveManager manager = new GameObject().AddComponent<WaveManager>();
        SetField(manager, "zombiePrefab", prefab);
        SetField(manager, "spawnPoints", spawnPoints);
        return manager;
    }

    /// <summary>Sets a serialized private field, as the inspector would.</summary>
    public static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>Deals damage to every zombie in play, as the player would.</summary>
    public static void Hit(float damage)
    {
        foreach (Health zombie in Object.FindObjectsOfType<Health>())
        {
            zombie.TakeDamage(damage);
        }
    }

    private static void Main()
    {
        GameObject left = new GameObject();
        GameObject right = new GameObject();
        left.transform.position = new Vector3 { x = -10 };
        right.transform.position = new Vector3 { x = 10 };

        WaveManager manager = BuildScene(left.transform, right.transform);
        manager.WaveStarted += wave => System.Console.WriteLine($"Wave {wave} started");
        manager.WaveCleared += wave => System.Console.WriteLine($"Wave {wave} cleared");

        string line;
        while ((line = System.Console.ReadLine()) != null)
        {
            if (line.StartsWith("hit "))
            {
                Hit(float.Parse(line.Substring(4)));
            }

            MonoBehaviour.RunFrame(line);
            System.Console.WriteLine($"Wave {manager.CurrentWave}, {manager.CurrentPhase}: {manager.ZombiesAlive} alive, {manager.ZombiesKilled} killed");

            foreach (Health zombie in Object.FindObjectsOfType<Health>())
            {
                zombie.gameObject.TryGetComponent(out ZombieCombat combat);
                System.Console.WriteLine($"  zombie at {zombie.transform.position}: HP {zombie.CurrentHp}/{zombie.MaxHpStat.Value}, damage {combat.DamageStat.Value}");
            }
        }
    }
}

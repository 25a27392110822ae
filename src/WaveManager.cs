using UnityEngine;

/// <summary>
/// Alternates between a build phase and a combat phase. The build phase starts
/// in idle — press the start-wave key to spawn the next wave. Once the wave
/// is fully spawned and every zombie is dead, it returns to build phase until
/// the player starts the next wave.
/// </summary>
public class WaveManager : MonoBehaviour
{
    public enum Phase { Build, Combat }

    /// <summary>The current wave manager instance (null if none exists).</summary>
    public static WaveManager Instance { get; private set; }

    /// <summary>The wave that is currently in progress.</summary>
    public int CurrentWave { get; private set; }

    /// <summary>Whether the manager is waiting to start, spawning, or fighting.</summary>
    public Phase CurrentPhase { get; private set; }

    /// <summary>Alive zombies that haven't been killed this wave.</summary>
    public int ZombiesAlive => alive.Count;

    /// <summary>Total zombies killed across the whole game.</summary>
    public int ZombiesKilled { get; private set; }

    /// <summary>Fires with the wave number when a new wave begins.</summary>
    public event System.Action<int> WaveStarted;

    /// <summary>Fires with the wave number when the last zombie of a wave dies.</summary>
    public event System.Action<int> WaveCleared;

    [Header("Wave size")]
    [SerializeField] private int baseZombieCount = 3;
    [SerializeField] private int zombiesAddedPerWave = 2;

    [Header("Per-wave stat scaling (extra % added each wave after the first)")]
    [SerializeField, Range(0f, 2f)] private float hpPercentPerWave = 0.20f;
    [SerializeField, Range(0f, 2f)] private float damagePercentPerWave = 0.15f;

    [Header("Spawning")]
    [SerializeField] private GameObject zombiePrefab;
    [SerializeField] private Transform[] spawnPoints;

    private readonly System.Collections.Generic.List<GameObject> pool = new System.Collections.Generic.List<GameObject>();
    private readonly System.Collections.Generic.List<Health> alive = new System.Collections.Generic.List<Health>();

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // A duplicate removes its whole GameObject, not just this component.
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Update()
    {
        if (CurrentPhase == Phase.Combat)
        {
            // Track zombies dying so the wave can clear once the field is empty.
            for (int i = alive.Count - 1; i >= 0; i--)
            {
                Health zombieHealth = alive[i];

                // Destroyed zombies leave the list without counting as kills.
                if (zombieHealth == null)
                {
                    // Walking backwards lets RemoveAt drop entries without skipping the next one.
                    alive.RemoveAt(i);
                    continue;
                }

                if (zombieHealth.IsDead)
                {
                    ZombiesKilled++;
                    alive.RemoveAt(i);
                }
            }

            // A wave that tracked no Health components, such as when no prefab is assigned, clears
            // on its first combat frame.
            if (alive.Count == 0)
            {
                ClearWave();
            }

            // Returning here ignores the start-wave key while combat runs.
            return;
        }

        if (GameInput.StartWavePressed())
        {
            StartNextWave();
        }
    }

    /// <summary>Starts the next wave, spawning zombies and entering combat.</summary>
    public void StartNextWave()
    {
        // Stops external callers from advancing the wave counter mid-combat.
        if (CurrentPhase == Phase.Combat)
        {
            return;
        }

        CurrentWave++;

        // Wave size grows linearly, e.g. base 3 plus 2 per wave gives 3, 5, 7 for waves 1 to 3; a
        // count of zero or less spawns nothing.
        int count = baseZombieCount + (zombiesAddedPerWave * (CurrentWave - 1));

        for (int i = 0; i < count; i++)
        {
            SpawnZombie();
        }

        // Set before the event so listeners already see the Combat phase.
        CurrentPhase = Phase.Combat;
        WaveStarted?.Invoke(CurrentWave);
    }

    private void ClearWave()
    {
        CurrentPhase = Phase.Build;
        WaveCleared?.Invoke(CurrentWave);
    }

    private void SpawnZombie()
    {
        if (zombiePrefab == null)
        {
            Debug.LogWarning("WaveManager: no zombiePrefab assigned.", this);
            return;
        }

        Vector3 spawnPosition = GetSpawnPosition();
        GameObject zombie = GetPooledZombie();

        if (zombie == null)
        {
            zombie = Instantiate(zombiePrefab, spawnPosition, Quaternion.identity);
            // New instances join the pool and can be reused once inactive.
            pool.Add(zombie);
        }
        else
        {
            zombie.transform.position = spawnPosition;
        }

        ConfigureZombie(zombie);

        // Activated only after configuration, so it appears with this wave's stats.
        if (!zombie.activeSelf)
        {
            zombie.SetActive(true);
        }
    }

    // Each wave adds a percentage bonus (from HP or Damage base stat) on top of
    // the zombie's prefab-configured base value. These are stat modifiers, so
    // they stack with any other modifier sources cleanly instead of
    // overwriting each other.
    private void ConfigureZombie(GameObject zombie)
    {
        // Wave 1 gets no bonus; wave 4 at 0.20 per wave gets a 60% PercentAdd bonus.
        float hpBonusPercent = hpPercentPerWave * (CurrentWave - 1);
        float damageBonusPercent = damagePercentPerWave * (CurrentWave - 1);

        if (zombie.TryGetComponent<Health>(out Health health))
        {
            // Clear last wave's bonus from this same (reused) instance first.
            health.MaxHpStat.RemoveModifiersFromSource(this);

            if (hpBonusPercent > 0f)
            {
                health.MaxHpStat.AddModifier(new StatModifier(hpBonusPercent, StatModifierType.PercentAdd, this));
            }

            // Refills after the modifier change so the zombie starts at the new maximum.
            health.ResetToFull();

            // Keeps each Health listed once so one death counts as one kill.
            if (!alive.Contains(health))
            {
                alive.Add(health);
            }
        }

        if (zombie.TryGetComponent<ZombieCombat>(out ZombieCombat combat))
        {
            combat.DamageStat.RemoveModifiersFromSource(this);

            if (damageBonusPercent > 0f)
            {
                combat.DamageStat.AddModifier(new StatModifier(damageBonusPercent, StatModifierType.PercentAdd, this));
            }
        }
    }

    private GameObject GetPooledZombie()
    {
        foreach (GameObject pooledZombie in pool)
        {
            // Destroyed pool entries stay in the list and are skipped.
            if (pooledZombie != null && !pooledZombie.activeSelf)
            {
                return pooledZombie;
            }
        }

        return null;
    }

    private Vector3 GetSpawnPosition()
    {
        if (spawnPoints != null && spawnPoints.Length > 0)
        {
            // The int overload excludes the upper bound; a null point falls back to the manager's
            // position.
            Transform point = spawnPoints[Random.Range(0, spawnPoints.Length)];

            if (point != null)
            {
                return point.position;
            }
        }

        return transform.position;
    }
}

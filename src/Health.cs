using UnityEngine;

/// <summary>
/// Hit points with a max HP stat. At zero HP the GameObject deactivates, which returns a pooled
/// zombie to its pool.
/// </summary>
public class Health : MonoBehaviour
{
    [SerializeField] private float baseMaxHp = 100f;

    private Stat maxHpStat;

    /// <summary>Maximum HP, built from the serialized base on first use, as a clone is configured before it wakes.</summary>
    public Stat MaxHpStat => maxHpStat ??= new Stat(baseMaxHp);

    /// <summary>HP left.</summary>
    public float CurrentHp { get; private set; }

    /// <summary>Whether HP is at or below zero.</summary>
    public bool IsDead => CurrentHp <= 0f;

    /// <summary>Refills HP to the current maximum.</summary>
    public void ResetToFull()
    {
        CurrentHp = MaxHpStat.Value;
    }

    /// <summary>Takes damage; at zero HP the GameObject deactivates.</summary>
    public void TakeDamage(float amount)
    {
        CurrentHp -= amount;

        if (IsDead)
        {
            gameObject.SetActive(false);
        }
    }
}

using UnityEngine;

/// <summary>
/// A zombie's attack damage, as a stat that waves can scale.
/// </summary>
public class ZombieCombat : MonoBehaviour
{
    [SerializeField] private float baseDamage = 10f;

    private Stat damageStat;

    /// <summary>Damage per hit, built from the serialized base on first use, as Health's max HP is.</summary>
    public Stat DamageStat => damageStat ??= new Stat(baseDamage);
}

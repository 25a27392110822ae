/// <summary>
/// A change to a Stat's value, tagged with the source that added it so the source can remove it.
/// </summary>
public class StatModifier
{
    /// <summary>The amount, added for Flat and a fraction for PercentAdd.</summary>
    public float Value { get; }

    /// <summary>How the value applies to the stat.</summary>
    public StatModifierType Type { get; }

    /// <summary>Whoever added the modifier; may be null.</summary>
    public object Source { get; }

    /// <summary>Creates a modifier, optionally tagged with its source.</summary>
    public StatModifier(float value, StatModifierType type, object source = null)
    {
        Value = value;
        Type = type;
        Source = source;
    }
}

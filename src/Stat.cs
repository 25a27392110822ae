/*
 * Computes a numeric stat from a base value and a list of modifiers, caching the result and
 * recomputing it only when read after a change. Changing the base value or the modifier list sets
 * a dirty flag and raises OnChanged, and the next read of Value recalculates. Flat modifiers add
 * to the base, while every other modifier value is summed into one fraction that multiplies the
 * flat total.
 */
using System;
using System.Collections.Generic;

public class Stat
{
    private float baseValue;
    private float cachedValue;

    public event Action OnChanged;

    private readonly List<StatModifier> modifiers = new();
    private bool dirty = true;

    public Stat(float baseValue)
    {
        this.baseValue = baseValue;
    }

    public float BaseValue
    {
        get => baseValue;
        set
        {
            // Assigning an equal value returns early, so it raises no OnChanged event.
            if (baseValue == value) return;
            baseValue = value;
            MarkDirty();
        }
    }

    public float Value
    {
        get
        {
            if (dirty) Recalculate();
            return cachedValue;
        }
    }

    public void AddModifier(StatModifier modifier)
    {
        if (modifier == null) return;
        modifiers.Add(modifier);
        MarkDirty();
    }

    public bool RemoveModifier(StatModifier modifier)
    {
        if (!modifiers.Remove(modifier)) return false;
        MarkDirty();
        return true;
    }

    public bool RemoveModifiersFromSource(object source)
    {
        if (modifiers.RemoveAll(m => m.Source == source) <= 0) return false;
        MarkDirty();
        return true;
    }

    private void Recalculate()
    {
        float flat = baseValue;
        float percent = 0;

        foreach (var m in modifiers)
        {
            if (m.Type == StatModifierType.Flat)
                flat += m.Value;
            else
                percent += m.Value;
        }

        // Example: base 10, one Flat +5 and percent modifiers 0.1 and 0.2 give (10 + 5) * (1 +
        // 0.3) = 19.5.
        cachedValue = flat * (1 + percent);
        dirty = false;
    }

    private void MarkDirty()
    {
        dirty = true;
        // The event fires while the stat is still dirty, so a handler that reads Value triggers
        // the recalculation itself.
        OnChanged?.Invoke();
    }
}

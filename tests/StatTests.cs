/*
 * Checks Stat's value formula, removal of modifiers singly or by source with a bool saying whether
 * anything went, and that OnChanged fires only on real changes.
 */
using Xunit;

public class StatTests
{
    [Fact]
    public void ValueIsBasePlusFlatTimesSummedPercentAndFollowsChanges()
    {
        Stat stat = new Stat(5);
        stat.AddModifier(new StatModifier(5, StatModifierType.Flat));
        stat.AddModifier(new StatModifier(0.5f, StatModifierType.PercentAdd));
        stat.AddModifier(new StatModifier(0.5f, StatModifierType.PercentAdd));
        // (5 + 5) * (1 + 0.5 + 0.5) = 20; compounding the two percentages would give 22.5 instead.
        Assert.Equal(20, stat.Value);

        stat.BaseValue = 10;
        // The new base is picked up with the same modifiers: (10 + 5) * 2 = 30.
        Assert.Equal(30, stat.Value);
    }

    [Fact]
    public void RemovingTakesOneModifierOrEveryOneOfASource()
    {
        object source = new object();
        StatModifier own = new StatModifier(1, StatModifierType.Flat);
        Stat stat = new Stat(0);
        stat.AddModifier(own);
        stat.AddModifier(new StatModifier(10, StatModifierType.Flat, source));
        stat.AddModifier(new StatModifier(100, StatModifierType.Flat, source));
        stat.AddModifier(new StatModifier(1000, StatModifierType.Flat, new object()));

        Assert.True(stat.RemoveModifiersFromSource(source));
        // Only the own modifier of 1 and the other source's 1000 remain.
        Assert.Equal(1001, stat.Value);
        Assert.False(stat.RemoveModifiersFromSource(source));

        Assert.True(stat.RemoveModifier(own));
        Assert.Equal(1000, stat.Value);
        Assert.False(stat.RemoveModifier(own));
    }

    [Fact]
    public void OnChangedFiresOnEachChangeButNotOnAnEqualBaseOrNoOp()
    {
        Stat stat = new Stat(1);
        StatModifier modifier = new StatModifier(1, StatModifierType.Flat);
        int changes = 0;
        stat.OnChanged += () => changes++;

        stat.AddModifier(modifier);
        stat.RemoveModifier(modifier);
        stat.BaseValue = 2;
        Assert.Equal(3, changes);

        stat.BaseValue = 2;
        stat.AddModifier(null);
        stat.RemoveModifier(modifier);
        Assert.Equal(3, changes);
    }
}

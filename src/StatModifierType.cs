/// <summary>
/// Selects whether a modifier adds to the base or joins the summed percentage.
/// </summary>
public enum StatModifierType
{
    Flat,
    PercentAdd,
}

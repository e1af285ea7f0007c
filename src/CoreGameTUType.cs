/// <summary>
/// What a core game reward or state counter holds.
/// </summary>
public enum CoreGameTUType
{
    SCORE,
    COMBO,
    POWER_COMBO,
    CURRENCY
}

/// <summary>
/// Categories of the saved inventory. SKIN and BG units carry the id of an unlocked skin or background.
/// </summary>
public enum PlayerStoredTUCategory
{
    CURRENCY,
    BEST_SCORE_DEFAULT,
    NO_AD,
    SKIN,
    BG
}

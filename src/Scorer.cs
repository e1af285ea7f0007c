/*
 * Keeps the score and combo counters in a game state's inventory and scores reward lists. DoScore
 * builds a combo-adjusted reward list, adds it to the inventory and raises onScore with the
 * rewards and the scoring object. Setup must run before any property or scoring call, because they
 * all read through gameState. NewTurn resets the combo to 1 and ResetPowerCombo sets the power
 * combo to 0, each raising its own event.
 */
using UnityEngine;
using OHM.UnityToolkit.Inventory;

public class Scorer : MonoBehaviour
{
    /// <summary>
    /// Event arguments are the rewards as they were added and the transform that scored.
    /// </summary>
    public class ScoreEvent : UnityEngine.Events.UnityEvent<CoreGameTUList, Transform> { }

    public int Combo
    {
        get
        {
            return gameState.inventory.GetCount(CoreGameTUType.COMBO);
        }

        private set
        {
            gameState.inventory.SetCount(CoreGameTUType.COMBO, value);
        }
    }

    public int PowerCombo
    {
        get
        {
            return gameState.inventory.GetCount(CoreGameTUType.POWER_COMBO);
        }

        private set
        {
            gameState.inventory.SetCount(CoreGameTUType.POWER_COMBO, value);
        }
    }

    /// <summary>
    /// Read-only here; it changes only through rewards added to the inventory.
    /// </summary>
    public int Score
    {
        get
        {
            return gameState.inventory.GetCount(CoreGameTUType.SCORE);
        }
    }

    private CoreGameState gameState;
    private bool comboIncThisTurn;

    [HideInInspector]
    public ScoreEvent onScore = new ScoreEvent();
    [HideInInspector]
    public UnityEngine.Events.UnityEvent onResetCombo = new UnityEngine.Events.UnityEvent();
    [HideInInspector]
    public UnityEngine.Events.UnityEvent onResetPowerCombo = new UnityEngine.Events.UnityEvent();

    public void Setup(CoreGameState playerState)
    {
        gameState = playerState;
        // A combo of 1 leaves score rewards unchanged until the combo rises.
        Combo = 1;
    }

    public CoreGameTUList DoScore(CoreGameTUList rewards, Transform scoringObject)
    {
        // ModifyRewardsWithCombo fills a new list, so the caller's list itself gains or loses no
        // entries.
        var scoreRewards = ModifyRewardsWithCombo(rewards);

        gameState.inventory.AddRewards(scoreRewards);

        onScore.Invoke(scoreRewards, scoringObject);

        return scoreRewards;
    }

    public CoreGameTUList ModifyRewardsWithCombo(CoreGameTUList rewards)
    {
        var newTr = new CoreGameTUList();

        foreach (var tr in rewards.content)
        {
            var copy = new CoreGameTU(tr);
            // increase score with current combo
            switch (copy.type)
            {
                case CoreGameTUType.SCORE:
                    // Example: a score reward of 10 with Combo 3 becomes 30.
                    copy.count *= Combo;
                    break;
                case CoreGameTUType.COMBO:
                    // do nothing. we don't want an increment in combo from combo rewards!
                    break;
                case CoreGameTUType.POWER_COMBO:
                    break;
                default:
                    break;
            }

            // Every entry is kept, combo entries included; only SCORE counts are changed.
            newTr.content.Add(copy);
        }

        return newTr;
    }

    public void NewTurn()
    {
        Combo = 1;
        onResetCombo.Invoke();
    }

    public void ResetPowerCombo()
    {
        PowerCombo = 0;
        onResetPowerCombo.Invoke();
    }
}

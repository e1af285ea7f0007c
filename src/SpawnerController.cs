/*
 * Decides which balls spawn on each turn from a spawning definition. DrawFirst picks one initial
 * layout at random. DrawNexts, called on later turns, picks the section with the highest
 * startMinTurn already reached, draws a count of good balls, and on some turns a count of bad
 * balls; each ball gets a score from the section's range and possibly a coin. currentTurn counts
 * the draws and drives the section choice, while turnBeforeNextBad counts down to the next bad
 * batch. All randomness comes from the System.Random that is passed in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OHM.UnityToolkit;

public class SpawnerController
{
    private SpawningDef def;
    private int currentTurn;
    private int maxBadBallTurnCurrent;
    private int turnBeforeNextBad;

    public SpawnerController(SpawningDef def)
    {
        this.def = def;

        // -1 marks the countdown as not drawn yet; DrawNexts fills it in from the first section it
        // uses.
        turnBeforeNextBad = -1;
        currentTurn = 0;
    }

    #region public_interface
    public InitialPositions DrawFirst(System.Random random)
    {
        // A missing or empty list returns an empty layout and does not advance currentTurn.
        if (def.initialSpawns == null || def.initialSpawns.Count == 0) return new InitialPositions();
        
        var ind = random.ListIndex(def.initialSpawns.Count);
        var positions = def.initialSpawns[ind];

        // After the first layout, the first DrawNexts call sees turn 1.
        currentTurn++;

        return positions;
    }

    public List<DrawnBall> DrawNexts(System.Random random)
    {
        // get current section
        var currentSection = GetCurrentSection();

        // With no sections, it returns an empty list and does not advance the turn.
        if (currentSection == null)
        {
            return new List<DrawnBall>();
        }

        if (turnBeforeNextBad == -1)
        {
            turnBeforeNextBad = GetTurnsBeforeNextBad(random, currentSection);
        }

        var goodSpawnCount = RandomPoolUtils.DrawElementFromPool<BallScorePoolElem, int>(random, currentSection.goodSpawnCountPool);
        // Example: a countdown of 2 gives no bad balls and drops to 1, then no bad balls and drops
        // to 0, then a bad batch on the third call; a countdown of 0 gives a bad batch on the next
        // call.
        var doBad = turnBeforeNextBad <= 0;
        var badSpawnCount = doBad ? RandomPoolUtils.DrawElementFromPool<BallScorePoolElem, int>(random, currentSection.badSpawnCountPool) : 0;

        // result
        var result = new List<DrawnBall>(goodSpawnCount);

        for (int i = 0; i < goodSpawnCount; ++i)
        {
            result.Add(DrawBall(random, DrawBallType.GOOD, def.goodHasCoinChance, currentSection));
        }

        if (doBad)
        {
            for (int i = 0; i < badSpawnCount; ++i)
            {
                result.Add(DrawBall(random, DrawBallType.BAD, def.badHasCoinChance, currentSection));
            }

            // The new countdown is drawn from the current section, so the bad-ball spacing follows
            // the section in use at that moment.
            turnBeforeNextBad = GetTurnsBeforeNextBad(random, currentSection);
        }
        else
        {
            turnBeforeNextBad--;
        }

        currentTurn++;

        return result;
    }
    #endregion

    #region private_interface
    private static int GetTurnsBeforeNextBad(System.Random random, SpawningSection section)
    {
        return random.MinMax(section.minBadBallTurns, section.maxBadBallTurns);
    }

    private static DrawnBall DrawBall(System.Random random, DrawBallType type, int coinChance, SpawningSection section)
    {
        // score
        var min = type == DrawBallType.BAD ? section.minBadScore : section.minScore;
        var max = type == DrawBallType.BAD ? section.maxBadScore : section.maxScore;
        var score = random.MinMax(min, max);

        // coins
        var hasCoin = ((random.Next() % 100) < coinChance) ? 1 : 0;

        return new DrawnBall() { type = type, score = score, coins = hasCoin };
    }

    private SpawningSection GetCurrentSection()
    {
        // get current section
        if ((def.sections == null) || (def.sections.Count == 0))
        {
            Debug.LogErrorFormat("No section defined in spawning definition.");
            return null;
        }

        SpawningSection currentSection = null;
        // Picks the reached section that starts latest; on a tie the strict comparison keeps the
        // earlier one in the list. Example: sections starting at 0, 5 and 10 at turn 7 give the
        // one starting at 5.
        foreach (var section in def.sections)
        {
            if (section.startMinTurn <= currentTurn)
            {
                if (currentSection == null)
                {
                    currentSection = section;
                }
                else if (currentSection.startMinTurn < section.startMinTurn)
                {
                    currentSection = section;
                }
            }
        }

        // When no section has been reached yet, it logs an error and falls back to the first
        // section.
        if (currentSection == null)
        {
            Debug.LogErrorFormat("No best section found at turn {0}. Please check the spawning definition.", currentTurn);
            currentSection = def.sections[0];
        }

        return currentSection;
    }
    #endregion
}

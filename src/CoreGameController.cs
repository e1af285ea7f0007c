/*
 * Runs a game session. It spawns balls from the current game mode and pushes the white ball on
 * each shot. Once every ball has stopped it closes the turn, then counts down an optional delay
 * before spawning the next turn's balls. The state lives in the controller's flags (Started,
 * Shooting, Paused and a countdown that is -1 when idle) and in a CoreGameState component
 * recreated on every restart. Restart(skin, mode) has to run first, because most methods go
 * through GameMode, and each phase is announced through the UnityEvents.
 */
using System;
using System.Collections.Generic;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using UnityEngine;
using UnityEngine.Events;

public class CoreGameController : MonoBehaviour
{
    // ============================================================
    // Editor
    [Space]
    public Transform instanceCont;

    [Space]
    public Vector2 gameZoneSize;
    public float spawnSafeRadius;
    [Space]
    public float endTurnDelay;
    public float endTurnDelayCombo;

    [Space]
    public Background background;

    private SkinDef whiteSkinDef;

    [Header("Events")]
    [HideInInspector] public UnityEvent onGameEnded;
    [HideInInspector] public UnityEvent onGameStarted;
    [HideInInspector] public UnityEvent onTurnStart;
    [HideInInspector] public UnityEvent onShoot;
    [HideInInspector] public UnityEvent onTurnEnding;
    [HideInInspector] public UnityEvent onTurnEnded;

    // ============================================================

    public System.Random Random { get; private set; }
    public GameModeBase GameMode { get; private set; }
    public Ball WhiteBall { get; private set; }
    public bool Started { get; private set; }
    public bool Shooting { get; private set; }
    /// <summary>
    /// A shot is allowed only while a game runs, no turn is in motion, the game is neither over nor
    /// paused, and no next-turn countdown is pending.
    /// </summary>
    public bool CanShoot => Started && !Shooting && !GameState.gameOver && !Paused && delayBeforeNewTurn == -1f;
    public CoreGameState GameState { get; private set; }

    private Scorer scorer;
    public Scorer Scorer
    {
        get
        {
            // The Scorer on this object is looked up on first use and then cached.
            if (scorer == null)
            {
                scorer = this.GetRequiredComponent<Scorer>();
            }
            return scorer;
        }
    }

    /// <summary>
    /// Seconds until NextTurn runs. The value -1 means no countdown, and both CanShoot and Update
    /// test for exactly -1.
    /// </summary>
    private float delayBeforeNewTurn = -1;

    public void Awake()
    {
    }
    public void Start()
    {
    }

    private void ResetGameState()
    {
        if (GameState != null)
        {
            // The previous state component is discarded, so inventory, turn and flags start again
            // from their defaults.
            Destroy(GameState);
        }
        GameState = gameObject.AddComponent<CoreGameState>();
        Scorer.Setup(GameState);
    }

    public void Clean()
    {
        foreach (Transform child in instanceCont)
        {
            Destroy(child.gameObject);
        }
    }

    private Ball SpawnBall(SpecificBall specific, Transform parent)
    {
        // A ball is the generic ball prefab with the specific behaviour instantiated as its child;
        // Setup links it back to this controller.
        Ball ball = Instantiate(GameMode.coreDef.ballPrefab, parent);
        Instantiate(specific, ball.transform);
        ball.Setup(this);
        return ball;
    }

    /// <summary>
    /// Stops the session without going through GameOver, so no game-over events or mode handling
    /// run.
    /// </summary>
    public void Quit()
    {
        delayBeforeNewTurn = -1;
        Started = false;
        Clean();
    }

    public void Restart(SkinDef skin, GameModeBase gameMode)
    {
        GameMode = gameMode;
        whiteSkinDef = skin;
        Restart();
    }

    /// <summary>
    /// The order matters. Old balls are cleared, and the mode rebuilds its spawner before
    /// SpawnFirst draws from it. Started is set last, so Update runs no turn logic during setup.
    /// </summary>
    public void Restart()
    {
        Clean();
        Paused = false;
        Time.timeScale = 1;
        delayBeforeNewTurn = -1;
        Random = new System.Random();
        GameMode.Restart();
        ResetGameState();
        SpawnFirst();
        Shooting = false;
        onGameStarted.Invoke();
        onTurnStart.Invoke();
        BallHitHandler.turnHitCount = 0;
        BallHitCountDestroyer.destroySFXCount = 0;
        Started = true;
    }

    /// <summary>
    /// Only one continue is allowed per game; a second call returns false. Bomb timers tick down
    /// and the hidden white ball is shown again before play resumes.
    /// </summary>
    public bool Continue()
    {
        if (GameState.continueUsed)
        {
            return false;
        }
        // Decrement every bomb timer
        TimedBadBall[] balls = FindObjectsOfType<TimedBadBall>();
        foreach (TimedBadBall b in balls)
        {
            b.Decrement();
        }
        GameState.continueUsed = true;
        GameState.gameOver = false;
        WhiteBall.gameObject.SetActive(true);
        GameMode.Continue();
        Time.timeScale = 1;
        Started = true;
        return true;
    }

    /// <summary>
    /// Get a position for ball spawning
    /// </summary>
    private Vector2? GetRandomSpawnPosition()
    {

        // Tries up to 200 random points in a zone centred on the origin. Returns the first point
        // whose circle of spawnSafeRadius touches no collider, or null if every try fails.
        for (int i = 0; i < 200; i++)
        {
            // With a zone of 10 by 6, x is drawn from -5 to 5 and y from -3 to 3. These draws use
            // UnityEngine.Random, not the session's System.Random.
            Vector2 pos = new Vector2(UnityEngine.Random.Range(-gameZoneSize.x * 0.5f, gameZoneSize.x * 0.5f), UnityEngine.Random.Range(-gameZoneSize.y * 0.5f, gameZoneSize.y * 0.5f));
            Collider2D c = Physics2D.OverlapCircle(pos, spawnSafeRadius);
            // Check the distance it not too small between balls
            if (c != null)
            {
                continue;
            }
            return pos;
        }
        return null;
    }

    private Ball SpawnScoreBall(int score, SpecificBall specific)
    {
        Ball ball = SpawnBall(specific, instanceCont);
        BallHitCountDestroyer bhcDestroyer = ball.GetComponentInChildren<BallHitCountDestroyer>();
        // For score balls, the drawn score becomes the number of hits the ball takes.
        bhcDestroyer.SetHitCount(score);
        return ball;
    }

    private Ball SpawnBallRandomPosition(int score, SpecificBall specific)
    {
        Vector2? pos = GetRandomSpawnPosition();
        if (pos != null)
        {
            Ball ball = SpawnScoreBall(score, specific);
            ball.transform.position = pos.Value;
            return ball;
        }
        // When no free position is found, no ball is spawned.
        return null;
    }

    public bool HasPowerCombo()
    {
        // With a power combo value of 5, any combo of 5 or more returns true. GetPowerComboRatio
        // gives 0.6 at a combo of 3, and it can go above 1.
        return Scorer.PowerCombo >= GameMode.coreDef.powerComboValue;
    }
    public float GetPowerComboRatio()
    {
        return (float)Scorer.PowerCombo / GameMode.coreDef.powerComboValue;
    }

    public void Shoot(Vector3 dir, float ratio)
    {
        if (!CanShoot)
        {
            return;
        }
        float force = GameMode.GetShootForce(ratio);
        // The direction is normalised, so only the mode's force sets the size of the impulse.
        WhiteBall.GetComponent<Rigidbody2D>().AddForce(dir.normalized * force, ForceMode2D.Impulse);
        Shooting = true;
        onShoot.Invoke();
    }

    /// <summary>
    /// While shooting, each frame stops every ball that is no longer moving and closes the turn
    /// once none moves. Otherwise a pending countdown runs down and starts the next turn when it
    /// reaches zero.
    /// </summary>
    public void Update()
    {
        if (Started)
        {
            if (Shooting)
            {
                GameMode.ShootUpdate();
                bool oneIsMoving = false;
                Ball[] balls = FindObjectsOfType<Ball>();
                foreach (Ball ball in balls)
                {
                    if (!ball.IsMoving())
                    {
                        ball.Stop();
                    }
                    else
                    {
                        oneIsMoving = true;
                    }
                }
                if (!oneIsMoving)
                {
                    onTurnEnding.Invoke();

                    // Find all end turn listeners, sort them and call them
                    List<IEndTurnListener> endTurnListeners = new List<IEndTurnListener>();
                    foreach (Ball ball in FindObjectsOfType<Ball>())
                    {
                        endTurnListeners.AddRange(ball.GetComponentsInChildren<IEndTurnListener>());
                    }
                    // Listeners run in ascending priority, so lower values act first.
                    endTurnListeners.Sort((IEndTurnListener h1, IEndTurnListener h2) => h1.GetEndTurnListenerPriority().CompareTo(h2.GetEndTurnListenerPriority()));
                    foreach (IEndTurnListener listener in endTurnListeners)
                    {
                        listener.OnEndTurn();
                    }
                    // Shooting is cleared here, so from the next frame the countdown branch can
                    // run once something calls DelayNextTurn.
                    Shooting = false;
                    onTurnEnded.Invoke();
                    GameMode.EndTurn();
                }
            }
            else if (delayBeforeNewTurn != -1)
            {
                delayBeforeNewTurn -= Time.deltaTime;
                if (delayBeforeNewTurn <= 0)
                {
                    delayBeforeNewTurn = -1;
                    NextTurn();
                }
            }
        }
    }


    /// <summary>
    /// A delay of 0 starts the next turn on the following frame, while -1 cancels instead of
    /// scheduling.
    /// </summary>
    public void DelayNextTurn(float delay)
    {
        delayBeforeNewTurn = delay;
    }

    public void ActivatePowerCombo()
    {
        // Needs both a full combo and an allowed shot. The combo is spent, and the white ball
        // stays powered until NextTurn clears it.
        if (HasPowerCombo() && CanShoot)
        {
            WhiteBall.GetComponentInChildren<MainBall>().IsPowered = true;
            Scorer.ResetPowerCombo();
            background.SetFireColor();
        }
    }

    /// <summary>
    /// Advances the turn count and clears the power state. It then spawns the mode's next set of
    /// balls and resets the per-turn static counters.
    /// </summary>
    public void NextTurn()
    {
        GameState.turn++;
        Scorer.NewTurn();
        delayBeforeNewTurn = -1;
        WhiteBall.GetComponentInChildren<MainBall>().IsPowered = false;
        background.SetBaseColor();
        GameMode.EndTurn();
        SpawnTurn(GameMode.SpawnNext(Random));
        onTurnStart.Invoke();
        BallHitHandler.turnHitCount = 0;
        BallHitCountDestroyer.destroySFXCount = 0;
    }

    public void SpawnFirst()
    {
        InitialPositions positions = GameMode.SpawnInitial(Random);
        foreach (SpawnPosition position in positions.GetPositions())
        {
            DrawnBall ballDef = position.ballType;
            Ball spawnedBall = SpawnBall(ballDef);
            // A fixed spawn point keeps its marker's position. A random one takes a free spot, and
            // if none is found the ball stays where it was instantiated.
            if (!position.randomPos)
            {
                spawnedBall.transform.position = position.transform.position;
            }
            else
            {
                Vector2? pos = GetRandomSpawnPosition();
                if (pos != null)
                {
                    spawnedBall.transform.position = pos.Value;
                }
            }
        }
    }

    private Ball SpawnBall(DrawnBall ballDef)
    {
        Ball ball;

        // The white ball gets the chosen skin and becomes WhiteBall. Other balls use the bad or
        // good prefab and take the drawn score as their hit count.
        if (ballDef.type == DrawBallType.WHITE)
        {
            ball = SpawnBall(GameMode.coreDef.whiteBallPrefab, instanceCont);
            ball.GetComponentInChildren<MainBall>().IsPowered = false;
            SkinTarget skinTarget = ball.GetComponentInChildren<SkinTarget>();
            skinTarget.SetSkin(whiteSkinDef);
            WhiteBall = ball;
        }
        else
        {
            SpecificBall specificPrefab = ballDef.type == DrawBallType.BAD ? GameMode.coreDef.badBallPrefab : GameMode.coreDef.goodBallPrefab;
            ball = SpawnScoreBall(ballDef.score, specificPrefab);
        }
        if (ball)
        {
            GameMode.OnBallSpawned(ball);
            // Any positive coin count adds a single coin.
            if (ballDef.coins > 0)
            {
                AddCoinToBall(ball);
            }
        }
        return ball;
    }

    public void SpawnTurn(List<DrawnBall> turnBalls)
    {
        for (int i = 0; i < turnBalls.Count; i++)
        {
            // A ball whose free position can't be found is skipped for this turn.
            Vector2? pos = GetRandomSpawnPosition();
            if (pos != null)
            {
                DrawnBall ballDef = turnBalls[i];
                Ball ball = SpawnBall(ballDef);
                ball.transform.position = pos.Value;
            }

        }
    }

    private void AddCoinToBall(Ball ball)
    {
        PoolsManager.InstantiatePrefab(GameMode.coreDef.ballCoinPrefab, ball.transform, Vector3.zero, Quaternion.identity);
    }

    public void GameOver(Transform origin)
    {
        // The guard makes repeated calls in one game act only once. Every ball is stopped and the
        // white ball hidden before the mode's game-over handling runs.
        if (!GameState.gameOver)
        {
            GameState.gameOver = true;
            foreach (Ball ball in FindObjectsOfType<Ball>())
            {
                ball.Stop();
            }
            WhiteBall.gameObject.SetActive(false);
            Scorer.ResetPowerCombo();
            GameMode.GameOver(origin);
            onGameEnded.Invoke();
            Started = false;
        }
    }

    public bool Paused { get; private set; }

    void OnApplicationPause(bool pauseStatus)
    {
        // Pauses automatically only outside the editor, when the app goes to the background during
        // a running game that is not already paused.
        if (!Application.isEditor && pauseStatus && !Paused && Started)
        {
            Pause();
        }
    }

    public void Pause()
    {
        if (Started)
        {
            // A time scale of 0 freezes physics and the deltaTime-based next-turn countdown.
            Time.timeScale = 0;
            onGamePaused.Invoke();
            Paused = true;
        }
    }

    public void Resume()
    {
        Time.timeScale = 1;
        onGameResumed.Invoke();
        Paused = false;
    }

    [HideInInspector] public UnityEvent onGamePaused;
    [HideInInspector] public UnityEvent onGameResumed;
}

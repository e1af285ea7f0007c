/*
 * Drives the in-game HUD by turning scorer and core-game events into counter, gauge and coin
 * updates, score popups, tutorial prompts and end-of-turn combo messages. OnSetup wires each event
 * to a handler, and the handlers read totals from the live game and player state. A turn runs in
 * this order: OnTurnStarted creates a fresh pending-score list and shows any tutorial step,
 * OnScore queues popups, OnTurnEnding spawns them, and OnTurnEnded refreshes the score and delays
 * the next turn. Coins and popups are taken from the pool under spawnContainer and are released
 * again on Show.
 */
using OHM.UnityToolkit;
using OHM.UnityToolkit.Localization;
using OHM.UnityToolkit.Pooling;
using OHM.UnityToolkit.UI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class UICoreGame : UIMenu
{
    [SerializeField]
    private UIIncrementableCounter scoreValue;
    [SerializeField]
    private UIIncrementableCounter comboValue;
    [SerializeField]
    private Animator comboAnim;
    [SerializeField]
    private UIIncrementableCounter coinsValue;
    [SerializeField]
    private UIIncrementableGauge powerShotGauge;
    [SerializeField]
    private GameObject powerShotMaxObj;
    [SerializeField]
    private GameObject powerShotActivateObj;
    [SerializeField]
    private GameObject powerShotIncObj;

    [Space]
    [SerializeField]
    private Transform spawnContainer;
    [Space]
    [SerializeField]
    private RectTransform coinPrefab;
    [SerializeField]
    private RectTransform poppingScorePrefab;
    [SerializeField]
    private float coinRandomRadius;
    [SerializeField]
    private float coinDelay;


    [SerializeField]
    private float noMessageDelay;

    [Space]
    [SerializeField]
    private List<ComboMessageState> comboMessages;

    [SerializeField]
    private Animator comboMessageAnimator;
    [SerializeField]
    private LocalizedText comboText;
    [SerializeField]
    private TextMeshProUGUI comboCount;

    [Space]

    [SerializeField]
    private GameObject prefabCont;

    [Space]

    [SerializeField]
    private List<TutoStep> mainTutoSteps;
    [SerializeField]
    private List<TutoStep> gachaTutoStep;

    [SerializeField]
    private LocalizedText tutoText;

    /// <summary>
    /// Objects activated by the current tutorial step, kept so HideTutoStep can deactivate them;
    /// null until the first step is shown.
    /// </summary>
    private List<GameObject> tutoObjToDisable;

    /// <summary>
    /// Score popups collected during a turn. OnTurnStarted creates the list and OnTurnEnding sets
    /// it to null after spawning them, so it is null between turn ending and the next turn start.
    /// </summary>
    private List<PendingScore> pendingScores;


    public void Awake()
    {
        // prefabCont holds template objects in the scene and is kept hidden; SpawnCoins and
        // SpawnPendingScore explicitly activate every copy they take from the pool.
        prefabCont.SetActive(false);
    }

    /// <summary>
    /// Runs from UIMenu.Setup, so metaGameController is already assigned when these listeners are
    /// added.
    /// </summary>
    public override void OnSetup()
    {
        metaGameController.coreGame.Scorer.onScore.AddListener(OnScore);
        metaGameController.coreGame.Scorer.onResetCombo.AddListener(OnResetCombo);
        metaGameController.coreGame.Scorer.onResetPowerCombo.AddListener(OnResetPowerCombo);
        metaGameController.coreGame.onTurnEnding.AddListener(OnTurnEnding);
        metaGameController.coreGame.onTurnEnded.AddListener(OnTurnEnded);
        metaGameController.coreGame.onTurnStart.AddListener(OnTurnStarted);
        metaGameController.coreGame.onShoot.AddListener(OnShoot);
    }

    public override void Show()
    {
        base.Show();

        // Resets the combo counter to 1 and the score to 0 before the Update calls read the live
        // values for the new session.
        comboValue.Init(1);
        scoreValue.Init(0);
        powerShotGauge.QuickResetToLevel(0);

        UpdateCombo();
        UpdateCoins();
        UpdatePowerGauge();

        // Returns coins and popups left from a previous session to the pool.
        foreach (Transform t in spawnContainer)
            PoolsManager.ReleaseObject(t.gameObject);
    }

    public void Restart()
    {
        metaGameController.Restart();
    }

    public void Quit()
    {
        metaGameController.Quit();
    }

    public void Pause()
    {
        metaGameController.coreGame.Pause();
    }

    /// <summary>
    /// Seconds left before the tutorial step hides itself; a negative value means no countdown is
    /// running.
    /// </summary>
    private float tutoAutoHideDelay = -1;

    public void Update()
    {
        // Example: a step delay of 3 counts down over three seconds of frames and then hides the
        // step. A delay of 0 still passes the >= 0 check, so the step hides on the next frame.
        if (tutoAutoHideDelay >= 0)
        {
            tutoAutoHideDelay -= Time.deltaTime;
            if (tutoAutoHideDelay <= 0)
                HideTutoStep();
        }
    }

    public void ToggleImmediateDestroy(bool value)
    {
        // These are static fields, so each value applies to every BallHitCountDestroyer at once.
        BallHitCountDestroyer.immediateDestroy = value;
    }

    public void ChangeDestroyDelay(float delay)
    {
        BallHitCountDestroyer.delayDestroy = delay;
    }

    /// <summary>
    /// Handles each reward entry by type: currency spawns that many coins, and score queues a
    /// popup. Combo entries are skipped because UpdateCombo reads the scorer directly. The counters
    /// are refreshed once, after all entries.
    /// </summary>
    private void OnScore(CoreGameTUList rewards, Transform scoringObj)
    {
        foreach (var reward in rewards.content)
        {
            if (reward.type == CoreGameTUType.CURRENCY)
            {
                SpawnCoins(reward.count, scoringObj);
            }
            else if (reward.type == CoreGameTUType.COMBO)
            {
                continue;
            }
            else if (reward.type == CoreGameTUType.SCORE)
            {
                OnScore(reward.count, scoringObj);
            }
        }

        UpdateCombo();
        UpdateCoins();
        UpdatePowerGauge();
    }

    private void UpdateScore()
    {
        // Called only at turn end, so the score counter stays unchanged during a turn while its
        // popups are pending.
        scoreValue.SetTargetValue(metaGameController.coreGame.GameState.inventory.GetCount(CoreGameTUType.SCORE));
    }

    private void OnResetCombo()
    {
        if (comboAnim.gameObject.activeSelf)
        {
            comboAnim.SetBool("Visible", false);
        }
    }

    private void OnResetPowerCombo()
    {
        UpdatePowerGauge();
    }

    /// <summary>
    /// The shown combo is Scorer.Combo minus one, and the badge appears only above 1. Example:
    /// Scorer.Combo 3 gives 2, so the badge shows and the counter moves toward 2. Scorer.Combo 2
    /// gives 1, so the badge hides and the counter is set through Init, as in Show.
    /// </summary>
    private void UpdateCombo()
    {
        var combo = metaGameController.coreGame.Scorer.Combo - 1;
        var activate = combo > 1;
        if (comboAnim.gameObject.activeSelf)
        {
            comboAnim.SetBool("Visible", activate);
        }
        if (activate)
        {
            comboValue.SetTargetValue(combo);
        }
        else
        {
            comboValue.Init(combo);
        }
    }

    private void UpdateCoins()
    {
        coinsValue.SetTargetValue(metaGameController.StoredPlayerData.inventory.GetCount(PlayerStoredTUType.CURRENCY));
    }

    public void UsePowerCombo()
    {
        metaGameController.coreGame.ActivatePowerCombo();
    }

    /// <summary>
    /// Example: a ratio of 0.4 shows only the increment marker. A ratio of 1 shows the max marker,
    /// plus the activate button while CanShoot is true. A ratio of 0 shows none of the three.
    /// </summary>
    private void UpdatePowerGauge()
    {
        var ratio = metaGameController.coreGame.GetPowerComboRatio();
        powerShotGauge.SetTargetValue(ratio, 0);
        var isMax = ratio >= 1;
        powerShotMaxObj.SetActive(isMax);
        powerShotIncObj.SetActive(!isMax && ratio > 0);
        powerShotActivateObj.SetActive(isMax && metaGameController.coreGame.CanShoot);
    }

    /// <summary>
    /// Places qty coins evenly on a circle of radius coinRandomRadius around the scoring object; no
    /// randomness is involved. Example: qty 4 gives a step of π/2, so the coins sit at 0°, 90°,
    /// 180° and 270°. With qty 0 the loop does not run.
    /// </summary>
    private void SpawnCoins(int qty, Transform scoringObj)
    {
        const float totalRad = Mathf.PI * 2;

        var angle = totalRad / qty;
        var currentAngle = 0f;

        for (int i = 0; i < qty; i++)
        {
            var coinSprite = PoolsManager.InstantiatePrefab(coinPrefab, spawnContainer);
            var offset = new Vector3(Mathf.Cos(currentAngle) * coinRandomRadius, Mathf.Sin(currentAngle) * coinRandomRadius);
            var target = scoringObj.position + offset;
            UIUtils.AlignToWorldPosition(target, coinSprite);

            UIMoveToTarget coinMove = coinSprite.GetComponent<UIMoveToTarget>();
            if (coinMove)
            {
                // Staggers the coins: coin i waits i × coinDelay, so with coinDelay 0.1 the fourth
                // coin starts after 0.3 s. Coins whose prefab has no UIMoveToTarget get no delay.
                coinMove.initialDelay = i * coinDelay;
            }

            coinSprite.gameObject.SetActive(true);
            currentAngle += angle;
        }
    }

    /// <summary>
    /// One queued popup: the points earned and the transform the popup appears over.
    /// </summary>
    struct PendingScore
    {
        public int score;
        public Transform scorer;
    }

    /// <summary>
    /// Only queues the popup; it is spawned later, in OnTurnEnding.
    /// </summary>
    private void OnScore(int count, Transform scoringObj)
    {
        pendingScores.Add(new PendingScore { score = count, scorer = scoringObj });
    }

    private void SpawnPendingScore(PendingScore score)
    {
        var txtSprite = PoolsManager.InstantiatePrefab(poppingScorePrefab, spawnContainer);
        txtSprite.gameObject.SetActive(true);
        // The text is a plus sign and the points, for example "+50". It is placed over the
        // scorer's position at the moment of spawning.
        txtSprite.GetComponent<TextMeshProUGUI>().text = "+" + score.score.ToString();
        UIUtils.AlignToWorldObject(score.scorer, txtSprite);
    }

    /// <summary>
    /// OnTurnEnded picks one of these by minComboCount. message is passed to comboText.ChangeKey,
    /// and delay holds back the next turn.
    /// </summary>
    [Serializable]
    public class ComboMessageState
    {
        public string message;
        public string animTrigger;
        public float delay;
        public int minComboCount;
    }

    /// <summary>
    /// Matched against GameState.turn when a turn starts; a negative autoHideDelay leaves the step
    /// shown until a shot or the next step.
    /// </summary>
    [Serializable]
    public class TutoStep
    {
        public int turn;
        public string messageLocKey;
        public List<TutoObject> objects;
        public float autoHideDelay = -1;
    }

    [Serializable]
    public class TutoObject
    {
        public GameObject obj;
        /// <summary>
        /// When alignToBomb is set, the object is moved over a BadBall in the scene, and it is left
        /// out for that turn if none exists.
        /// </summary>
        public bool alignToBomb;
    }

    private void OnTurnStarted()
    {
        pendingScores = new List<PendingScore>();

        // The gacha mode uses its own step list and every other mode uses the main list. Find
        // returns the first step for the turn, so later duplicates are ignored.
        var tutoSteps = metaGameController.coreGame.GameMode == metaGameController.gachaGameMode ? gachaTutoStep : mainTutoSteps;
        var tutoStep = tutoSteps.Find(ts => ts.turn == metaGameController.coreGame.GameState.turn);
        if (tutoStep != null)
        {
            // Clears the previous step's text and objects before the list is replaced. Otherwise they
            // would stay active with no reference left to hide them.
            HideTutoStep();

            // A null key hides the text, so a step can show objects alone.
            if (tutoStep.messageLocKey != null)
            {
                tutoText.gameObject.SetActive(true);
                tutoText.ChangeKey(tutoStep.messageLocKey);
            }
            else
            {
                tutoText.gameObject.SetActive(false);
            }

            tutoObjToDisable = new List<GameObject>();
            foreach (var to in tutoStep.objects)
            {
                if (to.alignToBomb)
                {
                    var bb = FindObjectOfType<BadBall>();
                    if (bb != null)
                    {
                        UIUtils.AlignToWorldObject(bb.transform, to.obj.GetComponent<RectTransform>());
                    }
                    else
                    {
                        // Skips both activating and tracking the object, so HideTutoStep will not
                        // touch it.
                        continue;
                    }
                }

                tutoObjToDisable.Add(to.obj);
                to.obj.SetActive(true);
            }

            tutoAutoHideDelay = tutoStep.autoHideDelay;
        }

        // Refreshes the gauge at each turn start, because the activate button depends on CanShoot.
        UpdatePowerGauge();
    }

    private void HideTutoStep()
    {
        tutoText.gameObject.SetActive(false);
        // tutoObjToDisable is null before the first step. The list is not cleared here, so a
        // repeat call deactivates the same objects again.
        if (tutoObjToDisable != null)
        {
            foreach (var o in tutoObjToDisable)
            {
                o.SetActive(false);
            }
        }
        tutoAutoHideDelay = -1;
    }

    private void OnShoot()
    {
        // Any shot dismisses the current tutorial prompt.
        HideTutoStep();
        UpdatePowerGauge();
    }

    private void OnTurnEnding()
    {
        // The null check skips this when no turn has started or the popups for this turn were
        // already spawned.
        if (pendingScores != null)
        {
            foreach (var s in pendingScores)
            {
                SpawnPendingScore(s);
            }
            pendingScores = null;
        }
    }

    /// <summary>
    /// Picks the message with the highest minComboCount not above the shown combo. Ties keep the
    /// earliest entry, since a replacement needs a strictly higher threshold. Example: with
    /// thresholds 2, 5 and 10 and a combo of 7, the threshold-5 message plays. Either branch delays
    /// the next turn.
    /// </summary>
    private void OnTurnEnded()
    {
        UpdateScore();
        var combo = metaGameController.coreGame.Scorer.Combo - 1;
        ComboMessageState bestState = null;
        foreach (var cms in comboMessages)
        {
            if (cms.minComboCount <= combo)
            {
                if (bestState == null || bestState.minComboCount < cms.minComboCount)
                {
                    bestState = cms;
                }
            }
        }

        if (bestState != null)
        {
            comboMessageAnimator.SetTrigger(bestState.animTrigger);
            comboText.ChangeKey(bestState.message);
            comboCount.text = combo.ToString();
            metaGameController.coreGame.DelayNextTurn(bestState.delay);
        }
        else
        {
            metaGameController.coreGame.DelayNextTurn(noMessageDelay);
        }
    }
}

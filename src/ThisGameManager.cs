using UnityEngine;
using Dralavel;
using HyperCasual.Ads;
using HyperCasual.Consent;
using HyperCasual.Analytics;
using HyperCasual.CrossPromotion;
using HyperCasual.Notification;

/// <summary>
/// The game's own steps around GameManager's flow: the player, the stage and the garage. Unity
/// would reload the scene for a retry or the next level; here the run is rebuilt in place: a new
/// stage is put after the current one, the player is set on its first floor and reset, and the
/// unsaved coins, score and level progress of the old run are dropped.
/// </summary>
public class ThisGameManager : GameManager
{
    [SerializeField]
    private PlayerProvider player;

    [SerializeField]
    private Garage garage;

    // The stage settings of this build: whether level 0 is the tutorial layout, and which stage
    // table (A or B) the levels are read from.
    [SerializeField]
    private bool useTutorial = true;

    [SerializeField]
    private StageType stageType = StageType.A;

    public PlayerProvider Player
    {
        get
        {
            if (player == null) { player = FindObjectOfType<PlayerProvider>(); }
            return player;
        }
    }

    private void Start()
    {
        StartServices();
        DralavelAdManager.Instance.Init(0);

        var stageManager = (ThisStageManager)StageManager.Instance;
        stageManager.UpdateUseTutorial(useTutorial);
        stageManager.UpdateUseStageTable((int)stageType);

        Player.Prepare();
        CreateStage();
        Player.Init();
    }

    /// <summary>
    /// Starts the SDKs as the game starts. Ads: the settings first, then the consent check, which
    /// starts the chosen mediation's SDK (its consent answer comes with the SDK's start), then the
    /// ad units, which preload and show the opening banner. Analytics starts with the consent
    /// answer; cross-promotion and the re-engagement notifications start after the ads.
    /// </summary>
    private void StartServices()
    {
        AdManager.Instance.Init();
        ConsentManager.Instance.Init();
        AnalyticsManager.Instance.Activate(ConsentManager.Instance.IsDecided);
        AnalyticsServices.Instance.SetDeeplink();
        AdManager.Instance.InitAdUnits();
        CrossPromotionAdManager.Instance.Init();
        ReengagementNotificationManager.Instance.Init();
    }

    /// <summary>
    /// A tap on the title starts, unless the garage is open over it.
    /// </summary>
    protected override bool CanStart()
    {
        return garage == null || !garage.gameObject.activeSelf;
    }

    protected override void GameStart()
    {
        base.GameStart();

        PanelSwitcher.Instance.GetPanel<ContinuePanel>(PanelType.Continue).FailureType = "";
        Player.Init();
        Player.Activate();
    }

    /// <summary>
    /// The player waits for a tap where it crashed (PlayerState.StayTap); the camera comes back
    /// to it.
    /// </summary>
    public override void Continue()
    {
        if (phase != Phase.GameOver) { return; }
        base.Continue();

        Player.Reactivate();
        ReactivateCamera();
    }

    public override void Retry()
    {
        base.Retry();

        MoneyManager.Instance.ResetEarnMoney();
        ScoreManager.Instance.ResetScore();
        FindObjectOfType<LevelGauge>().ResetFillAmount();
        SingletonMonoBehaviour<TimeController>.Instance.UpdateTimeScale(1f);

        var startFloor = CreateStage();
        ResetPlayer(startFloor);
    }

    /// <summary>
    /// The level was already raised and saved by the level clear panel.
    /// </summary>
    public void TransNextLevel()
    {
        Retry();
    }

    /// <summary>
    /// Opens the garage over the next level's title. With newColor the rewarded new colour of the
    /// current car is unlocked and shown.
    /// </summary>
    public void TransGarageNow(bool newColor)
    {
        Retry();

        garage.Show();
        if (newColor)
        {
            garage.GetComponentInChildren<SkinList>(true).UnlockNewColorByAds();
        }
    }

    /// <summary>
    /// Applies the level's colours and puts the stage after any floors already there. Returns
    /// the first new floor, or null when this is the scene's first stage.
    /// </summary>
    private BaseFloor CreateStage()
    {
        ColorManager.Instance.Init(LevelManager.Instance.CurrentLevel);
        EnvironmentManager.Instance.UpdateColor(ColorManager.Instance.CurrentColorInfo);
        foreach (var terrain in FindObjectsOfType<Terrain>())
        {
            terrain.Init();
        }

        var lastFloor = StageManager.Instance.GetComponent<StageCreater>().PrevSpawnFloor;
        StageManager.Instance.CreateStage();

        return lastFloor != null ? lastFloor.NextFloor : null;
    }

    /// <summary>
    /// Pending steps of the old run (delayed game over, goal stop, power-up pulses) are stopped,
    /// the car is set upright on the new stage's first floor and reset.
    /// </summary>
    private void ResetPlayer(BaseFloor startFloor)
    {
        foreach (var behaviour in Player.GetComponents<MonoBehaviour>())
        {
            behaviour.StopAllCoroutines();
        }

        var rb = Player.GetComponent<Rigidbody>();
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        Player.transform.SetPositionAndRotation(startFloor.MyWorldPos + Vector3.up * 0.2f, Quaternion.LookRotation(startFloor.Forward));

        Player.Init();
        ReactivateCamera();
    }

    private void ReactivateCamera()
    {
        var trackingCamera = CameraProvider.Instance.Tracker as TargetTrackingCamera;
        if (trackingCamera != null) { trackingCamera.Reactivate(); }
    }
}

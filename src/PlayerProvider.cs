/*
 * Ties together the player's sibling components: Awake caches them, Prepare connects touch input
 * and prepares each component, and Init resets them. Components react through the public events,
 * each checked with IsNullOrEmpty before it is raised. Update sphere-casts downward every frame;
 * landing applies at once, but going airborne is raised only after 0.2 s off the ground. Crashes,
 * walls, water and frame-outs leave PowerUp and deactivate the player, and walls and water
 * schedule GameOver after 0.5 s with a failure key for the continue panel.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

using Dralavel;

[RequireComponent(typeof(PlayerState))]
[RequireComponent(typeof(PlayerModel))]
[RequireComponent(typeof(PlayerMover))]
[RequireComponent(typeof(PlayerEffect))]
[RequireComponent(typeof(PlayerTail))]
[RequireComponent(typeof(PlayerOperationObserver))]
public class PlayerProvider : ActorProvider
{
    private PlayerState playerState;
    private PlayerModel playerModel;
    private PlayerMover playerMover;
    private PlayerEffect playerEffect;
    private PlayerTail playerTail;
    private PlayerCollider playerCollider;

    // Last ground check and IsAir, so Update acts only on a change.
    private bool prevIsGrounded;
    private bool prevIsAir;

    public ActorState.State MyState
    {
        get
        {
            return playerState.MyState;
        }
    }

    public PlayerState.Mode MyMode
    {
        get
        {
            return playerState.MyMode;
        }
    }

    public CarSkin MyCarSkin
    {
        get
        {
            return playerModel.MyCarSkin;
        }
    }

    public Vector3 MyWorldPos
    {
        get
        {
            return transform.position;
        }
    }
    
    public float CurrentSpeedRate
    {
        get
        {
            return playerMover.CurrentSpeedRate;
        }
    }

    public BaseFloor CurrentFloor
    {
        get
        {
            return playerMover.CurrentFloor;
        }
    }

    /// <summary>
    /// Raised when an obstacle is hit in PowerUp mode; PlayerMover resets its speed on it.
    /// </summary>
    public event System.Action onBlowUpAction;

    // 与えた迷惑の総量
    public int TotalNearMissCount { get; set; }

    private void Awake()
    {
        playerState = GetComponent<PlayerState>();
        playerModel = GetComponent<PlayerModel>();
        playerMover = GetComponent<PlayerMover>();
        playerEffect = GetComponent<PlayerEffect>();
        playerTail = GetComponent<PlayerTail>();
        playerCollider = GetComponent<PlayerCollider>();

        TotalNearMissCount = 0;
    }

    /// <summary>
    /// The observer reports touches to this provider, which forwards them to PlayerMover. Each call
    /// adds the goal hook again.
    /// </summary>
    public void Prepare()
    {
        GetComponent<PlayerOperationObserver>().Init(this, AdaptRatio.Width);

        playerState.Prepare();
        playerModel.Prepare();
        playerMover.Prepare();
        playerEffect.Prepare();
        playerTail.Prepare();
        playerCollider.Prepare();

        SingletonMonoBehaviour<GameManager>.Instance.OnGoal += OnGoal;
    }

    public override void Init()
    {
        base.Init();

        playerState.Init();
        playerModel.Init();
        playerMover.Init();
        playerEffect.Init();
        playerTail.Init();
        playerCollider.Init();
    }

    public event System.Action onActivateAction;

    /// <summary>
    /// Handlers run before IsAir is cleared; PlayerMover's handler picks the starting floor.
    /// </summary>
    public override void Activate()
    {
        if(!onActivateAction.IsNullOrEmpty())
        {
            onActivateAction();
        } 

        IsAir = false;
    }

    public event System.Action<Obstacle, float> onDeactivateAction;

    /// <summary>
    /// The model reacts first. The speed rate is read before the handlers run, so PlayerMover's
    /// zeroing of speed does not affect the value they receive.
    /// </summary>
    private void Deactivate(Obstacle oppObstacle)
    {
        playerModel.Deactivate(oppObstacle, CurrentSpeedRate);

        if(onDeactivateAction.IsNullOrEmpty())
        {
            return;
        }

        onDeactivateAction(oppObstacle, CurrentSpeedRate);    
    }

    /// <summary>
    /// A null obstacle means PlayerMover stops the player without launching it.
    /// </summary>
    protected override void Deactivate()
    {
        Deactivate(null);
    }

    public event System.Action onReactivateAction;
    /// <summary>
    /// Deactivates obstacles found around the model's previous position through their MapModel,
    /// drops PowerUp, then runs handlers and resets the state component.
    /// </summary>
    public override void Reactivate()
    {
        var objects = ObjectSearcher.GetObject(ObjectSearcher.Form.Sphere, playerModel.PrevPos, Vector3.one * 5f, LayerMask.GetMask("Obstacle"));

        foreach(var obj in objects.Select(n => n.GetComponent<MapModel>().MapObj).ToArray()) // イテレータ中に書き換えたらエラーが出る
        {
            obj.Deactivate();
        }

        if(MyMode == PlayerState.Mode.PowerUp)
        {
            BecomeNormal();
        }

        if(onReactivateAction.IsNullOrEmpty())
        {
            return;
        }

        onReactivateAction();

        playerState.Reactivate();
    }

    public event System.Action onGoalAction;

    private void OnGoal()
    {
        if(!onGoalAction.IsNullOrEmpty())
        {
            onGoalAction();
        }
    }

    /// <summary>
    /// Only objects tagged Obstacle are handled.
    /// </summary>
    public override void OnCollideEnter(Transform coll)
    {
        if(MyState == ActorState.State.Ignore)
        {
            return; // Do nothing
        }

        if(coll.CompareTag("Obstacle"))
        {
            OnCollide(coll.GetComponent<Obstacle>());
        }
    }

    // When player collides.
    private void OnCollide(Obstacle oppObstacle)
    {
        // Crash
        if(MyMode == PlayerState.Mode.Normal)
        {
            // Normal mode: records the crash, deactivates with the obstacle so the player is
            // launched, then lets the obstacle react. PowerUp absorbs the hit and only returns to
            // Normal.
            CrashedObstacle();
            Deactivate(oppObstacle);
            oppObstacle.OnCrashToPlayer(transform);
        }
        // PowerUp
        else if(MyMode == PlayerState.Mode.PowerUp)
        {
            if(!onBlowUpAction.IsNullOrEmpty())
            {
                onBlowUpAction();
            }

            BecomeNormal();
        }
    }

    public override void UpdateOperationState(TouchInfo touchInfo, Vector2 normalizedDistanceToDrag, Vector2 normalizedDistanceToPrevTapPos, float touchTime)
    {
        playerMover.UpdateUpdateOperationState(touchInfo, normalizedDistanceToDrag, normalizedDistanceToPrevTapPos, touchTime);
    }

    /// <summary>
    /// Two downward sphere casts start 1 unit above the player, offset 0.37 back and forward, and
    /// reach 0.72; a hit from either counts as grounded. Nothing happens unless that result or
    /// IsAir changed since the last run.
    /// </summary>
    private void Update()
    {
        if(MyState == ActorState.State.Ignore)
        {
            return; // Do nothing;
        }

        var origin1 = MyWorldPos + Vector3.up;
        var extent1 = Vector3.one * 0.5f;

        var result1 = ObjectSearcher.RaycastHit(ObjectSearcher.Form.Sphere, origin1 + Vector3.back * 0.37f, extent1, Vector3.down, 0.72f, LayerMask.GetMask("Floor")) != null;
        var result2 = ObjectSearcher.RaycastHit(ObjectSearcher.Form.Sphere, origin1 + Vector3.forward * 0.37f, extent1, Vector3.down, 0.72f, LayerMask.GetMask("Floor")) != null;

        var result = (result1 || result2);

        if(prevIsGrounded == result && prevIsAir == IsAir)
        {
            return;
        }

        prevIsGrounded = result;
        prevIsAir = IsAir;

        // Leaving ground only schedules Jump, which ground coming back cancels; landing takes
        // effect at once.
        if(IsAir && result)
        {
            Land();
        }
        else if(!IsAir && !result)
        {
            Jump();
        }
        else if(result && jumpCor != null)
        {
            StopCoroutine(jumpCor);
        }
    }

    public bool IsAir { get; private set; }

    public event System.Action onJumpAction;
    private Coroutine jumpCor;
    /// <summary>
    /// Restarts the delay, so repeated calls push the jump back.
    /// </summary>
    public void Jump()
    {
        if (jumpCor != null)
        {
            StopCoroutine(jumpCor);
        }

        jumpCor = StartCoroutine(OnJump());
    }

    /// <summary>
    /// Waits until 0.2 s of frame time has accumulated, for example ten 0.02 s frames. Then, unless
    /// in Ignore, it marks airborne and raises onJumpAction.
    /// </summary>
    IEnumerator OnJump()
    {

        float timer = 0f;
        float duration = 0.2f;
        float output = 0f;

        while(output < 1f)
        {
            yield return null;

            timer += Time.deltaTime;

            output = Mathf.Clamp01(timer / duration);
        }

        if(MyState == ActorState.State.Ignore)
        {
            yield break;
        }

        IsAir = true;

        if(!onJumpAction.IsNullOrEmpty())
        {
            onJumpAction();
        }
    }

    public event System.Action onLandAction;
    /// <summary>
    /// Cancelling the pending jump means gaps shorter than 0.2 s never raise a jump.
    /// </summary>
    private void Land()
    {
        IsAir = false;

        if (jumpCor != null)
        {
            StopCoroutine(jumpCor);
        }

        if(onLandAction.IsNullOrEmpty())
        {
            return;
        }

        onLandAction();
    }

    public event System.Action onPowerUpAction;
    public void PowerUp()
    {
        // Ignored when already in PowerUp; BecomeNormal likewise ignores Normal mode.
        if(playerState.MyMode == PlayerState.Mode.PowerUp)
        {
            return;
        }

        if(onPowerUpAction.IsNullOrEmpty())
        {
            return;
        }

        onPowerUpAction();
    }
    
    public event System.Action onBecomeNormalAction;
    public void BecomeNormal()
    {
        if(playerState.MyMode == PlayerState.Mode.Normal)
        {
            return;
        }

        if(onBecomeNormalAction.IsNullOrEmpty())
        {
            return;
        }

        onBecomeNormalAction();
    }

    private Coroutine afterActionCor;
    /// <summary>
    /// Keeps a single pending action: a new call within the delay replaces the previous callback.
    /// </summary>
    public void DoAfterAction(float duration, System.Action onAction)
    {
        if(afterActionCor != null)
        {
            StopCoroutine(afterActionCor);
        }

        afterActionCor = StartCoroutine(AfterAction(duration, onAction));
    }

    IEnumerator AfterAction(float duration, System.Action onAction)
    {
        yield return new WaitForSeconds(duration);
        onAction();
    }

    public event System.Action<float> onBrakeAction;
    /// <summary>
    /// speedRate is CurrentSpeedRate at the moment the touch ended.
    /// </summary>
    public void OnBrake(float speedRate)
    {
        if(onBrakeAction.IsNullOrEmpty())
        {
            return;
        }

        onBrakeAction(speedRate);
    }

    public event System.Action<bool> onEndBrakeAction;
    /// <summary>
    /// isMove is true when braking ends because of a new touch or the goal, false when the car came
    /// to a stop.
    /// </summary>
    public void OnEndBrake(bool isMove)
    {
        if(onEndBrakeAction.IsNullOrEmpty())
        {
            return;
        }

        onEndBrakeAction(isMove);
    }

    public event System.Action onCrashedWallAction;
    /// <summary>
    /// Called when crased wall.
    /// </summary>
    public void OnCrashedWall()
    {
        if(MyState == ActorState.State.Ignore)
        {
            return;
        }

        if(!onCrashedWallAction.IsNullOrEmpty())
        {
            onCrashedWallAction();
        }

        if(MyMode == PlayerState.Mode.PowerUp)
        {
            BecomeNormal();
        }

        Deactivate();

        DoAfterAction(0.5f, () =>
            {
                SingletonMonoBehaviour<PanelSwitcher>.Instance.GetPanel<ContinuePanel>(PanelType.Continue).FailureType = SingletonMonoBehaviour<DralavelAdManager>.Instance.GetCrashKey;
                SingletonMonoBehaviour<GameManager>.Instance.GameOver();
            }
        );
    }

    /// <summary>
    /// Called when crased obstacle.
    /// </summary>
    public event System.Action onCrashedObstacleAction;
    /// <summary>
    /// Reached only from Normal-mode obstacle hits; the crash key is written after the handlers
    /// run.
    /// </summary>
    private void CrashedObstacle()
    {
        if(onCrashedObstacleAction.IsNullOrEmpty())
        {
            return;
        }

        onCrashedObstacleAction();

        SingletonMonoBehaviour<PanelSwitcher>.Instance.GetPanel<ContinuePanel>(PanelType.Continue).FailureType = SingletonMonoBehaviour<DralavelAdManager>.Instance.GetCrashKey;
    }

    public event System.Action onSubmergedAction;
    /// <summary>
    /// Called when submerged.
    /// </summary>
    public void OnSubmerged()
    {
        if(MyState == ActorState.State.Ignore)
        {
            return; // No event on Submerged
        }

        if(!onSubmergedAction.IsNullOrEmpty())
        {
            onSubmergedAction();
        }

        if(MyMode == PlayerState.Mode.PowerUp)
        {
            BecomeNormal();
        }

        Deactivate();

        DoAfterAction(0.5f, () =>
            {
                SingletonMonoBehaviour<PanelSwitcher>.Instance.GetPanel<ContinuePanel>(PanelType.Continue).FailureType = SingletonMonoBehaviour<DralavelAdManager>.Instance.GetSubmergedKey;
                SingletonMonoBehaviour<GameManager>.Instance.GameOver();
            }
        );
    }

    /// <summary>
    /// Sets the frame-out key at once and lets the model handle the exit; unlike walls and water,
    /// no GameOver is scheduled here.
    /// </summary>
    public void OnFrameOut()
    {
        if(MyState == ActorState.State.Ignore)
        {
            return;
        }

        if(MyMode == PlayerState.Mode.PowerUp)
        {
            BecomeNormal();
        }

        playerModel.OnFrameOut();

        SingletonMonoBehaviour<PanelSwitcher>.Instance.GetPanel<ContinuePanel>(PanelType.Continue).FailureType = SingletonMonoBehaviour<DralavelAdManager>.Instance.GetFrameOutKey;

        Deactivate();
    }
}

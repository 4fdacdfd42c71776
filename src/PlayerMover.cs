/*
 * Moves the player's rigidbody along a chain of floors, driven by touch input.
 * UpdateUpdateOperationState records the touch phase and restarts a speed timer. Each FixedUpdate
 * then eases currentSpeed toward maxSpeed while pushing, or toward zero when released, and moves
 * the body along the current floor's forward or toward WayPointMover points. PlayerProvider raises
 * its events into the handlers subscribed in Prepare. currentFloor is first set by the Activate
 * handler and is read by CheckReachPoint on every step outside Ignore state. CheckReachPoint
 * awards score by z distance and advances currentFloor to NextFloor, while touch count, longest
 * hold time and total air time are kept as statistics.
 */
using System.Collections;
using UnityEngine;
using Dralavel;

[RequireComponent(typeof(Rigidbody))]
public class PlayerMover : ActorMover
{
    /// <summary>
    /// While true, FixedUpdate clamps pitch and eases speed each step; Axcel clears it so the
    /// boost's speed and rotation hold for rigidDuration seconds before LateAction sets it back.
    /// </summary>
    private bool isCorrect = true;
    /// <summary>
    /// Whole z units the player must gain since the last award before CheckReachPoint adds
    /// addScoreValue; with 2, going from oldPositionZ 10 to z 12.1 scores once (12 - 10 = 2).
    /// </summary>
    [SerializeField]
    private int addScoreDistance = 2;

    // Provider
    private PlayerProvider provider;

    // Move
    [SerializeField]
    [Range(5f, 100f)]
    private int baseMaxSpeed;
    /// <summary>
    /// Target speed while pushing: set to baseMaxSpeed in Prepare, then recomputed by Rotate on
    /// every corrected step as baseMaxSpeed + 4 when pitch exceeds 34 degrees.
    /// </summary>
    private int maxSpeed;
    [SerializeField]
    [ReadOnly]
    private float currentSpeed;
    /// <summary>
    /// Latched with hysteresis by UpdateIsMaxSpeed and cleared by Reset; when set, Move pushes at
    /// maxSpeed instead of the eased currentSpeed.
    /// </summary>
    private bool isMaxSpeed;

    /// <summary>
    /// One easing profile: duration is the base seconds to go from the speed captured at the last
    /// touch change to the target, and animeCurve maps the elapsed 0..1 fraction to the blend used
    /// by Mathf.Lerp in UpdateSpeed.
    /// </summary>
    [System.Serializable]
    public class MovementInfo
    {
        [SerializeField]
        [Range(0.1f, 5f)]
        public float duration;
        [SerializeField]
        public AnimationCurve animeCurve;
    }

    private BaseFloor currentFloor;
    public BaseFloor CurrentFloor
    {
        get
        {
            return currentFloor;
        }
    }

    /// <summary>
    /// Divides by baseMaxSpeed, not the current maxSpeed, and clamps, so boosted speeds still read
    /// 1; baseMaxSpeed 20 with currentSpeed 15 gives 0.75.
    /// </summary>
    public float CurrentSpeedRate
    {
        get
        {
            return Mathf.Clamp01(currentSpeed / baseMaxSpeed);
        }
    }

    /// <summary>
    /// Only in PowerUp mode: zooms in once the rate passes 0.9 and zooms out only after it falls
    /// below 0.8, so a rate hovering near 0.85 does not toggle the camera every step. Outside
    /// PowerUp, isMaxSpeed keeps its last value.
    /// </summary>
    private void UpdateIsMaxSpeed()
    {
        if(provider.MyMode != PlayerState.Mode.PowerUp)
        {
            return;
        }

        var currentRate = CurrentSpeedRate;

        // Under max
        if(!isMaxSpeed && 0.9f < currentRate)
        {
            isMaxSpeed = true;
            SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.ZOOM_IN, new float[2] { 0.3f, 50f } );
        }
        // Over max
        else if(isMaxSpeed && currentRate < 0.8f)
        {
            isMaxSpeed = false;
            SingletonMonoBehaviour<CameraProvider>.Instance.StopAction(CameraFunctionType.ZOOM_IN);
            SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.ZOOM_OUT, new float[2] { 0.3f, 45f } );
        }
    }

    /// <summary>
    /// Statistics: TotalAxcelCount counts touch Began events, MaxAxcelTime keeps the longest hold
    /// time recorded when no brake was active, TotalJumpTime sums seconds from Jump to Land.
    /// </summary>
    public int TotalAxcelCount { get; private set; }
    public float MaxAxcelTime { get; private set; }
    public float TotalJumpTime { get; private set; }

    /// <summary>
    /// Picks the movement path in FixedUpdate: true moves with MovePosition along floor forwards,
    /// false follows WayPointMover; it does not change the rigidbody's own isKinematic.
    /// </summary>
    public bool IsKinematic = true;

    [SerializeField]
    private MovementInfo pushInfo;
    [SerializeField]
    private MovementInfo stopInfo;

    [HideInInspector]
    public WayPointMover WayPointMover = new WayPointMover();

    // 渡りの距離を取る
    private int oldPositionZ;

    Rigidbody rb; 

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();

        provider = GetComponent<PlayerProvider>();

        isCorrect = true;
        TotalAxcelCount = 0;
        MaxAxcelTime = 0f;
        TotalJumpTime = 0f;
    }

    /// <summary>
    /// Each call adds the handlers again, so a second call would run every handler twice per event.
    /// It also makes the body dynamic with gravity and starts maxSpeed at baseMaxSpeed.
    /// </summary>
    public void Prepare()
    {    
        provider.onDeactivateAction += Deactivate;
        provider.onBlowUpAction += OnBlowUp;
        provider.onReactivateAction += Reactivate;
        provider.onLandAction += Land;
        provider.onJumpAction += Jump;
        provider.onActivateAction += Activate;
        provider.onGoalAction += OnGoal;

        rb.useGravity = true;
        rb.isKinematic = false;
        maxSpeed = baseMaxSpeed;
    }

    /// <summary>
    /// Zeroes speed and easing state through Reset; the current floor, touch phase and statistics
    /// are left as they are.
    /// </summary>
    public override void Init()
    {
        Reset();
    }

    /// <summary>
    /// Per physics step: scoring and floor progress first, then pitch clamp and speed easing unless
    /// a boost holds, then a push or a coast/brake. Inside FixedUpdate, Unity's Time.deltaTime
    /// returns the fixed timestep.
    /// </summary>
    private void FixedUpdate()
    {
        if(provider.MyState == ActorState.State.Ignore)
        {
            return;
        }

        CheckReachPoint();

        float interval = Time.deltaTime;

        if(isCorrect)
        {
            Rotate();
            UpdateSpeed(interval);
        }

        if(IsPushing()) // 進む
        {
            if(IsKinematic)
            {
                Move(interval);
            }
            else
            {
                NonKinematicMove(interval);
            }

            return;
        }

        Stop(interval);
    }

    private bool isBraking = false;
    private TouchInfo currentTouchInfo;
    private float timer;
    /// <summary>
    /// Start speed of the current easing, captured at the last touch Began or Ended or set by
    /// Axcel; timer counts seconds since that capture.
    /// </summary>
    private float currentMaxSpeed;
    private int addScoreValue;
    /// <summary>
    /// Hold time last reported by touch input; OnGoal, Deactivate and touch Ended promote it to
    /// MaxAxcelTime when no brake is in progress.
    /// </summary>
    private float prevTouchTime;

    // 速度を調整
    private void UpdateSpeed(float interval)
    {
        // Blends from currentMaxSpeed by the curve output at timer/duration. When pushing from
        // above maxSpeed, as after a boost, duration gains 1 s: pushInfo.duration 0.5 with timer
        // 0.75 gives fraction 0.5 instead of 1. Released, the target is 0, with an extra 1 s while
        // airborne.
        timer += interval;
        UpdateIsMaxSpeed();

        // プッシュ中の場合
        if(IsPushing())
        {
            float duration = pushInfo.duration;

            if(maxSpeed < currentMaxSpeed)
            {
                duration += 1f;
            }

            float output = pushInfo.animeCurve.Evaluate(Mathf.Clamp01(timer / duration));
            currentSpeed = Mathf.Lerp(currentMaxSpeed, maxSpeed, output);
        }
        // 停止中
        else
        {
            float duration = stopInfo.duration;

            // 空中
            if(provider.IsAir)
            {
                duration += 1f;
            }

            float output = stopInfo.animeCurve.Evaluate(Mathf.Clamp01(timer / duration));
            currentSpeed = Mathf.Lerp(currentMaxSpeed, 0f, output);
        }
    }

    /// <summary>
    /// Pitch is mapped from Unity's 0..360 to -180..180 before the ±40 clamp, so 350 becomes -10
    /// rather than clamping to 40. Rotation is written back only when the clamp changed it.
    /// </summary>
    private void Rotate()
    {
        var angle = transform.eulerAngles;

        if(180f < angle.x)
        {
            angle.x = angle.x % 360f - 360f;
        }
        float oldXAngle = angle.x;

        angle.x = Mathf.Clamp(angle.x, -40f, 40f);

        if(oldXAngle != angle.x)
        {
            transform.rotation = Quaternion.Euler(angle);
        }

        if(34f < angle.x)
        {
            maxSpeed = baseMaxSpeed + 4;
        }
        else
        {
            maxSpeed = baseMaxSpeed;
        }
    }

    /// <summary>
    /// Caps x angular velocity at ±2 rad/s, then re-aims along the floor only when grounded, moving
    /// and not boost-held. It moves at maxSpeed when isMaxSpeed is set, otherwise at currentSpeed.
    /// </summary>
    private void Move(float interval)
    {
        // アニメ
        var angle = rb.angularVelocity;
        angle.x = Mathf.Clamp(angle.x, -2f, 2f);
        rb.angularVelocity = angle;


        // 進む
        if(!provider.IsAir && 0f < currentSpeed && isCorrect)
        {
            UpdateForward(Time.deltaTime);
        }

        if(IsPushing())
        {
            if(isMaxSpeed)
            {
                PushMax(interval);
                return;
            }

            Push(interval);
        }
        else
        {
            Stop(interval);
        }
    }

    /// <summary>
    /// Takes the next waypoint for the current speed at the player's own height and covers interval
    /// × 15 of the gap; with a 0.02 s step that is 30%, and yaw turns toward the motion by the same
    /// fraction. Zero speed skips the step.
    /// </summary>
    private void NonKinematicMove(float interval)
    {
        if(this.WayPointMover == null)
        {
            return;
        }

        if(currentSpeed == 0f)
        {
            return;
        }

        var next = this.WayPointMover.GetNextPoint(currentSpeed);
        next.y = transform.position.y;
        next = Vector3.Lerp(transform.position, next, interval * 15f);

        var direction = next - transform.position;
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(Vector3.up * GetAngleXZ(direction)), interval * 15f);
        
        rb.MovePosition(next);
    }

    /// <summary>
    /// Goal state counts as pushing whatever the touch phase, so the player keeps driving after the
    /// goal.
    /// </summary>
    private bool IsPushing()
    {
        return currentTouchInfo == TouchInfo.Began ||
               currentTouchInfo == TouchInfo.Moved ||
               currentTouchInfo == TouchInfo.Stationary || 
               provider.MyState == ActorState.State.Goal;
    }

    /// <summary>
    /// Records the hold time and, if braking, ends the brake as a move (OnEndBrake(true)).
    /// </summary>
    private void OnGoal()
    {
        if(!isBraking && MaxAxcelTime < prevTouchTime)
        {
            MaxAxcelTime = prevTouchTime;
        }

        if(isBraking)
        {
            isBraking = false;
            provider.OnEndBrake(true);
        }
    }

    private void OnBlowUp()
    {
        Reset();
    }

    /// <summary>
    /// Takes the BaseFloor on the parent of the first Floor or PlayerRoad hit near the player as
    /// the starting floor, freezes Y/Z rotation, and reads the level's per-award score.
    /// </summary>
    private void Activate()
    {
        var floorList = ObjectSearcher.GetObject(ObjectSearcher.Form.Sphere, provider.MyWorldPos, Vector3.one * 0.5f, LayerMask.GetMask("Floor", "PlayerRoad"));

        currentFloor = floorList[0].transform.parent.GetComponent<BaseFloor>();
        
        SetUpRigidbody();

        addScoreValue = SingletonMonoBehaviour<LevelManager>.Instance.CurrentAddScore;
    }

    /// <summary>
    /// Records hold time, zeroes speed and forces touch Ended so FixedUpdate stops pushing, then
    /// frees rotation and stops the air coroutine. With an obstacle, the launch direction blends
    /// from the obstacle's forward at speedRate 0 to the player's own forward at 1. The torque axis
    /// is that direction turned 90° about Y, with impulses of 5 and 10π.
    /// </summary>
    private void Deactivate(Obstacle opp, float speedRate)
    {
        if(!isBraking && MaxAxcelTime < prevTouchTime)
        {
            MaxAxcelTime = prevTouchTime;
        }

        Reset();

        currentTouchInfo = TouchInfo.Ended;

        rb.constraints = RigidbodyConstraints.None;

        if (airCor != null)
        {
            StopCoroutine(airCor);
        }

        if (opp == null)
        {
            return;
        }

        // オブジェクトによって吹っ飛ぶ形が異なる
        if(opp.MySpawnerType == SpawnerType.Train)
        {
            rb.useGravity = true;
            rb.isKinematic = false;
        }

        // 吹っ飛ぶ向きと強さ決定
        var forwardDir = Vector3.Lerp(opp.transform.forward, transform.forward, speedRate);
        var torqueDir = Quaternion.Euler(0f, 90f, 0f) * forwardDir;
        rb.AddForce(forwardDir * 5f, ForceMode.Impulse);
        rb.AddTorque(torqueDir * 10f * Mathf.PI, ForceMode.Impulse);
    }

    /// <summary>
    /// Replaces all constraints, so it also clears the x-position and full rotation freeze that
    /// Jump sets; pitch stays free.
    /// </summary>
    private void SetUpRigidbody()
    {
        rb.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
    }

    /// <summary>
    /// Makes the body dynamic with no motion or speed and restores the Y/Z rotation freeze after
    /// the crash freed it.
    /// </summary>
    protected override void Reactivate()
    {
        rb.useGravity = true;
        rb.isKinematic = false;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        currentSpeed = 0f;

        SetUpRigidbody();
    }

    /// <summary>
    /// Clears easing state and latches; isCorrect, touch phase, floor and statistics are untouched.
    /// </summary>
    private void Reset()
    {
        // 初期化
        currentSpeed = 0f;
        currentMaxSpeed = 0f;
        timer = 0f;
        isBraking = false;
        isMaxSpeed = false;
    }

    /// <summary>
    /// The floor decides the heading from the player's transform and the elapsed time.
    /// </summary>
    private void UpdateForward(float interval)
    {
        transform.forward = currentFloor.UpdateForward(interval, transform);
    }

    // 次の角度を出す
    private void UpdateAngle()
    {
        // 地面なしの場合
        if(!ObjectSearcher.HasObject(rb.position, Vector3.down, 1.5f, LayerMask.GetMask("Floor")))
        {
            return;
        }

        // Only with floor within 1.5 below. Both pitches are mapped to -180..180 before blending,
        // so 355 and 5 are 10 degrees apart, not 350; it moves 5 × deltaTime of the way per frame.
        var targetAngle = currentFloor.transform.eulerAngles;
        var angle = transform.eulerAngles;
        angle.x = targetAngle.x;

        if(180f < angle.x)
        {
            angle.x = angle.x % 360f - 360f;
        }

        var currentAngle = transform.eulerAngles;

        if(180f < currentAngle.x)
        {
            currentAngle.x = currentAngle.x % 360f - 360f;
        }
        

        transform.rotation = Quaternion.Euler(Vector3.Lerp(currentAngle, angle, Time.deltaTime * 5f));
    }

    /// <summary>
    /// Airborne, the move axis bends toward world forward when falling and toward world up when
    /// rising, normalized so the step length stays currentSpeed × interval. PushMax does the same
    /// at maxSpeed.
    /// </summary>
    private void Push(float interval)
    {
        Vector3 firstAxis = transform.forward;

        if(provider.IsAir && rb.velocity.y < 0f)
        {
            firstAxis = (transform.forward + Vector3.forward).normalized;  // Ok
        }
        else if(provider.IsAir && 0f < rb.velocity.y)
        {
            firstAxis = (transform.forward + Vector3.up).normalized;
        }

        rb.MovePosition(rb.position + firstAxis * currentSpeed * interval);
    }

    private void PushMax(float interval)
    {
        Vector3 firstAxis = transform.forward;

        if(provider.IsAir && rb.velocity.y < 0f)
        {
            firstAxis = (transform.forward + Vector3.forward).normalized;  // Ok
        }
        else if(provider.IsAir && 0f < rb.velocity.y)
        {
            firstAxis = (transform.forward + Vector3.up).normalized;
        }

        rb.MovePosition(rb.position + firstAxis * maxSpeed * interval);
    }


    /// <summary>
    /// When speed has reached zero during a brake, ends it with OnEndBrake(false) and skips the
    /// move for that step. Otherwise coasts at the eased speed, re-aiming along the floor while
    /// still moving.
    /// </summary>
    private void Stop(float interval)
    {
        if(currentSpeed == 0f && isBraking)
        {
            isBraking = false;
            provider.OnEndBrake(false);
            return;
        }

        if(IsKinematic)
        {
            if(0f < currentSpeed)
            {
                UpdateForward(interval);
            }

            var firstAxis = transform.forward;
            rb.MovePosition(rb.position + firstAxis * currentSpeed * interval);
        }
        else
        {
            NonKinematicMove(interval);
        }
    }

    /// <summary>
    /// Awards at most once per call: with distance 2, a 5-unit z jump scores once and oldPositionZ
    /// moves to the new truncated z, dropping the surplus. Scoring stops in Goal state, but floor
    /// progress continues.
    /// </summary>
    private void CheckReachPoint()
    {
        if(provider.MyState != ActorState.State.Goal)
        {
            if((int)transform.position.z - oldPositionZ >= addScoreDistance)
            {
                oldPositionZ = (int)transform.position.z;
                SingletonMonoBehaviour<ScoreManager>.Instance.Increase(addScoreValue);
            }
        }

        if(currentFloor.IsReached(transform))
        {
            ReachedCurrentFloor();
        }
    }

    /// <summary>
    /// In Goal state the run is reset with provider.Init, placing the player 0.2 above a floor, in
    /// three cases. If no floor follows, it uses the current floor; if exactly one follows, it uses
    /// that last floor; if the next floor has a higher id, it uses the current floor. Otherwise a
    /// new floor is built, and progress is reported only in Operational state.
    /// </summary>
    private void ReachedCurrentFloor()
    {
        // Update progress
        currentFloor.Passed();
        currentFloor = currentFloor.NextFloor;
        currentFloor.Reached(transform);

        if(provider.MyState == ActorState.State.Goal)
        {
            if(currentFloor.NextFloor == null)
            {
                transform.position = currentFloor.MyWorldPos + Vector3.up * 0.2f;
                provider.Init();
                return;
            }
            else
            {
                if(currentFloor.NextFloor.NextFloor == null)
                {
                    // Finish 地面の場合
                    transform.position = currentFloor.NextFloor.MyWorldPos + Vector3.up * 0.2f;
                    provider.Init();
                    return;
                }
                else
                {
                    if(currentFloor.FloorId < currentFloor.NextFloor.FloorId)
                    {
                        transform.position = currentFloor.MyWorldPos + Vector3.up * 0.2f;
                        provider.Init();
                        return;
                    }
                }
            }
        }

        // Always, outside the goal run.
        SingletonMonoBehaviour<StageManager>.Instance.CreateNextFloor();

        if(provider.MyState == ActorState.State.Operational)
        {
            SingletonMonoBehaviour<StageManager>.Instance.UpdateCurrentProgress(currentFloor.FloorId);
        }
    }

    /// <summary>
    /// Already-passed targets are ignored; unlike ReachedCurrentFloor, no new floor is built.
    /// </summary>
    public void SkipFloor(BaseFloor targetFloor)
    {
        if(targetFloor.IsPassed)
        {
            return;
        }

        // Update progress
        currentFloor.Passed();
        currentFloor = targetFloor;
        currentFloor.Reached(transform);

        if(provider.MyState == ActorState.State.Operational)
        {
            SingletonMonoBehaviour<StageManager>.Instance.UpdateCurrentProgress(currentFloor.FloorId);
        }
    }

    /// <summary>
    /// Began starts easing from the current speed, ends any brake and counts a touch. Ended records
    /// the hold time and starts braking from the current speed, reporting the speed rate. Moved and
    /// Stationary only store the phase and time.
    /// </summary>
    public override void UpdateUpdateOperationState(TouchInfo touchInfo, Vector2 normalizedDistanceToDrag, Vector2 normalizedDistanceToPrevTapPos, float touchTime)
    {
        currentTouchInfo = touchInfo;

        prevTouchTime = touchTime;

        switch(touchInfo)
        {
            case TouchInfo.Began:
                currentMaxSpeed = currentSpeed;
                timer = 0f;
                isBraking = false;
                provider.OnEndBrake(true);

                TotalAxcelCount++;

                break;

            case TouchInfo.Ended:
                if(!isBraking && MaxAxcelTime < prevTouchTime)
                {
                    MaxAxcelTime = prevTouchTime;
                }

                isBraking = true;
                currentMaxSpeed = currentSpeed;
                timer = 0f;
                provider.OnBrake(CurrentSpeedRate);

                break;
        }
    }

    private float jumpDuration;

    /// <summary>
    /// Freezes x position and all rotation while airborne, restarts OnAir, and stores the start
    /// time that Land turns into elapsed seconds.
    /// </summary>
    private void Jump()
    {
        rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
        
        if (airCor != null)
        {
            StopCoroutine(airCor);
        }

        airCor = StartCoroutine(OnAir());
        jumpDuration = Time.time;
    }

    /// <summary>
    /// Snaps pitch to the floor's pitch, mapped to -180..180, and adds air time: a jump at 10.0 s
    /// landing at 11.5 s adds 1.5.
    /// </summary>
    private void Land()
    {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        SetUpRigidbody();

        if (airCor != null)
        {
            StopCoroutine(airCor);
        }

        var angle = currentFloor.transform.eulerAngles;
        var eulerAngle = transform.eulerAngles;
        eulerAngle.x = angle.x;

        if(180f < eulerAngle.x)
        {
            eulerAngle.x = eulerAngle.x % 360f - 360f;
        }

        transform.rotation = Quaternion.Euler(eulerAngle);

        jumpDuration = Time.time - jumpDuration;
        TotalJumpTime += jumpDuration;
    }

    private Coroutine airCor;
    private Coroutine axcelCor;
    /// <summary>
    /// After 0.4 s, each frame while not rising it tilts toward the floor's pitch; it loops until
    /// Jump, Land or Deactivate stops it.
    /// </summary>
    IEnumerator OnAir()
    {
        yield return new WaitForSeconds(0.4f);

        while (true)
        {
            yield return null;

            if (rb.velocity.y <= 0f)
            {
                UpdateAngle();
            }
        }
    }

    /// <summary>
    /// プレイヤの速度を上げる処理
    /// </summary>
    /// <param name="addSpeed"></param>
    /// <param name="playerAngle"></param>
    /// <param name="rigidDuration"></param>
    public void Axcel(int addSpeed, Vector3 playerAngle, float rigidDuration = 1f)
    {
        // baseMaxSpeed 20 with addSpeed 10 sets both the speed and the easing start to 30, so
        // later pushes ease down from there.
        currentMaxSpeed = baseMaxSpeed + addSpeed;
        currentSpeed = currentMaxSpeed;

        transform.rotation = Quaternion.Euler(playerAngle);

        isCorrect = false;
        // A later boost replaces the earlier timer, so isCorrect returns after the last boost's
        // duration.
        if (axcelCor != null) StopCoroutine(axcelCor);
        axcelCor = StartCoroutine(LateAction(() => isCorrect = true, rigidDuration));

        GetComponent<PlayerEffect>().OnAxcel();
    }

    /// <summary>
    /// Runs lateAct once after duration seconds of scaled time unless the coroutine is stopped
    /// first.
    /// </summary>
    IEnumerator LateAction(System.Action lateAct, float duration)
    {
        yield return new WaitForSeconds(duration);
        lateAct();
    }

    // (x, z)成分から角度を返す.
    public float GetAngleXZ(Vector3 vec)
    {
        // Yaw in degrees measured from +z toward +x: (1,0,0) gives 90, (0,0,-1) gives 180.
        return Mathf.Atan2(vec.x, vec.z) * Mathf.Rad2Deg;
    }
}

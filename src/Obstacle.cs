/*
 * Moving obstacle on a floor, with a Rigidbody. Init binds the floor that Crash reports to, clears
 * the crash state, sets speed from the inspector speed times a rate and tilts the body to the
 * floor. While active, FixedUpdate either drives straight ahead and deactivates past the given
 * distance or, when IsKinematic is cleared, steers toward points from WayPointMover. Crash, Lanch
 * and OnCrashBarrier all stop movement first. Crash then tumbles the body under physics, while the
 * other two fly it to a point and explode it before deactivating.
 */
using UnityEngine;
using Dralavel;

[RequireComponent(typeof(Rigidbody))]
public class Obstacle : MapObject
{
    /// <summary>
    /// Chooses the movement mode in FixedUpdate; Init sets it back to true.
    /// </summary>
    [HideInInspector]
    public bool IsKinematic = true;
    [HideInInspector]
    public WayPointMover WayPointMover = new WayPointMover();

    [SerializeField, Range(0, 100)]
    private int speed = default;

    private float currentSpeed = default;

    protected Rigidbody rb;

    /// <summary>
    /// Distance covered in straight mode; only Move adds to it, so the distance limit applies only
    /// to that mode.
    /// </summary>
    private float movingDistance = default;
    private float maxDistance = default;

    private BaseFloor myFloor = default;
    public int MyTotalFloorId { get => myFloor.TotalFloorId; }

    [SerializeField, ReadOnly]
    protected bool canMove = default;

    /// <summary>
    /// Found once in Awake; Explode needs it, and needs mapModel, to exist.
    /// </summary>
    private BaseEffect explosionEffect = default;

    public bool IsCrash { get; private set; }

    protected MapModel mapModel = default;

    protected override void Awake()
    {
        base.Awake();

        rb = GetComponentInChildren<Rigidbody>();
        explosionEffect = GetComponentInChildren<BaseEffect>();
        mapModel = GetComponentInChildren<MapModel>();
    }

    protected override void OnActivate()
    {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.useGravity = true;

        canMove = true;

        if (mapModel != null)
        {
            mapModel.Show();
        }
    }

    protected override void OnDeactivate()
    {
        canMove = false;
    }

    public void Init(BaseFloor floor,float distance, float speedRate)
    {
        myFloor = floor;

        movingDistance = 0;

        maxDistance = distance;

        // A crashed model was moved to the "CrashedObstacle" layer; putting it back lets a reused
        // obstacle collide as an obstacle again.
        if (IsCrash)
        {
            mapModel.gameObject.layer = LayerMask.NameToLayer("Obstacle");
        }

        IsCrash = false;

        IsKinematic = true;

        // For example, speed 40 and speedRate 0.5 give 20 units per second.
        currentSpeed = speed * speedRate;

        var floorRotation = floor.transform.localEulerAngles;
        // Adds the floor's local x angle to this object's rotation so the body matches a sloped
        // floor.
        UpdateWorldRotation(transform.eulerAngles + transform.InverseTransformDirection(Vector3.right) * floorRotation.x);
    }

    private void FixedUpdate()
    {
        if (!canMove)
        {
            return;
        }

        if (IsKinematic)
        {
            Move();
        }
        else
        {
            NonKinematicMove();
        }

        // Checked after moving, so the obstacle deactivates on the first step that passes
        // maxDistance.
        if (maxDistance < movingDistance)
        {
            Deactivate();
        }
    }

    private void Move()
    {
        // Distance per physics step; for example, 20 units/s with a 0.02 s step moves 0.4.
        float meter = currentSpeed * Time.deltaTime;
        rb.MovePosition(transform.position + transform.forward * meter);
        movingDistance += meter;
    }

    private void NonKinematicMove()
    {
        var target = WayPointMover.GetNextPoint(currentSpeed);
        // Height is kept so that waypoints steer only on the XZ plane. The position eases 3 ×
        // deltaTime of the way to the target, and the heading turns toward the yaw of that step.
        target.y = transform.position.y;
        target = Vector3.Lerp(transform.position, target, Time.deltaTime * 3);
        var diffDir = target - transform.position;
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(Vector3.up * GetAngleXZ(diffDir)), Time.deltaTime * 15);
        rb.MovePosition(target);
    }

    private void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.CompareTag("Player") || coll.gameObject.CompareTag("Obstacle"))
        {
            Crash(coll.transform);
        }
    }

    public void Crash(Transform opp)
    {
        // Further hits after the first are ignored until Init clears the flag.
        if (IsCrash)
        {
            return;
        }

        IsCrash = true;

        Stop(opp);

        // Uses the floor bound in Init, so Crash needs Init to have run.
        myFloor.OnCrash();

        CameraProvider.Instance.PlayAction(CameraFunctionType.SHAKE, new float[] { 0.2f, 0.1f });
        Roll(opp);

        mapModel.gameObject.layer = LayerMask.NameToLayer("CrashedObstacle");
    }

    /// <summary>
    /// Freezes the body: it becomes kinematic with no velocity or gravity, and FixedUpdate stops
    /// moving it.
    /// </summary>
    protected virtual void Stop(Transform oppTrans)
    {
        canMove = false;

        rb.isKinematic = true;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.useGravity = false;
    }

    public virtual void OnCrashToPlayer(Transform playerTrans)
    {
        CameraProvider.Instance.PlayAction(CameraFunctionType.SHAKE, new float[] { 1f, 0.2f });
        DralavelVibration.Instance.HeavyVibrate();
        GameManager.Instance.GameOver();
        Roll(playerTrans);
    }

    /// <summary>
    /// Switches back to full physics and pushes along the average of the opponent's and its own
    /// forward direction, spinning about that direction turned 90° around y.
    /// </summary>
    public virtual void Roll(Transform playerTrans)
    {
        rb.isKinematic = false;
        rb.useGravity = true;

        Vector3 cForce = (playerTrans.forward + transform.forward).normalized;
        Vector3 cRotation = Quaternion.Euler(0, 90, 0) * cForce;

        // Impulse size is 4 × currentSpeed/speed, which is the speed rate from Init; a car with a
        // speed of 0 gets no push.
        rb.AddForce(cForce * 4 * (speed == 0 ? 0f : currentSpeed / speed), ForceMode.Impulse);
        rb.AddTorque(cRotation * 10 * Mathf.PI, ForceMode.Impulse);
    }

    /// <summary>
    /// Flies the obstacle 5 forward and 4 up with a 40° tilt over 0.3 s, with collisions off. It
    /// then scores ten points per shown level (level 3 gives 30) and explodes.
    /// </summary>
    public override void Lanch()
    {
        Stop(null);

        var targetPos = transform.position + Vector3.forward * 5 + Vector3.up * 4;
        transform.Rotate(Vector3.right * 40, Space.World);

        mapModel.UpdateCollisionEnable(false);

        MoveWorldPos(targetPos, 0.3f, () =>
        {
            ScoreManager.Instance.Increase(LevelManager.Instance.ShownCurrentLevel * 10, MyWorldPos, "");

            StartCoroutine(Explode());
        });
    }

    public virtual void OnCrashBarrier(Vector3 centerPos)
    {
        Stop(null);

        // Flies away from the barrier centre, 2 units outward and 4 up, with its up axis pointing
        // along the flight path.
        var dir = (transform.position - centerPos).normalized;

        var targetPos = this.transform.position + (dir * 2) + (Vector3.up * 4f);
        transform.up = (targetPos - transform.position).normalized;

        mapModel.UpdateCollisionEnable(false);

        MoveWorldPos(targetPos, 0.2f, () =>
        {
            StartCoroutine(Explode());
        });
    }

    /// <summary>
    /// Hides the model, emits 60 particles and deactivates after one second, giving the effect time
    /// to play.
    /// </summary>
    private System.Collections.IEnumerator Explode()
    {
        mapModel.Hide();

        explosionEffect.Emit(60);
        yield return new WaitForSeconds(1f);

        Deactivate();
    }

    public float GetAngleXZ(Vector3 vec)
    {
        // Yaw in degrees measured from +z toward +x; for example, (1, 0, 0) gives 90 and (0, 0,
        // -1) gives 180.
        return Mathf.Atan2(vec.x, vec.z) * Mathf.Rad2Deg;
    }

}

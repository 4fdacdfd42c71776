/*
 * Hold-to-charge gauge that trails the player on screen. Awake hooks it to PlayerProvider events:
 * blow-up and reactivation start it, while deactivation and goal reset it. While it is running and
 * the player is grounded, a held touch fills it and anything else drains it. Reaching the top
 * calls PowerUp, and reaching the bottom calls BecomeNormal.
 */
using Dralavel;
using UnityEngine;

public class HoldGauge : GaugeParts
{
    [SerializeField, Range(1, 10)]
    private int smooth = 8;

    [SerializeField, Range(0.1f, 5f)]
    private float progressSpeed = 1f;

    private PlayerProvider playerProvider = default!;

    private bool isActive;

    protected override void Awake()
    {
        base.Awake();

        // Fill is kept within 0.1–0.9, so empty and full mean these values, not 0 and 1.
        minValue = 0.1f;
        maxValue = 0.9f;

        // A PlayerProvider must exist in the scene at Awake.
        playerProvider = (PlayerProvider)FindObjectOfType(typeof(PlayerProvider));

        playerProvider.onBlowUpAction += Lanch;
        // Deactivate resets through the (Obstacle, float) overload that ignores its arguments;
        // goal calls the plain Reset.
        playerProvider.onDeactivateAction += Reset;
        playerProvider.onReactivateAction += Lanch;
        playerProvider.onGoalAction += Reset;

        playerProvider.onActivateAction += OnStart;
    }

    private void OnStart()
    {
        Vector3 pos = SingletonMonoBehaviour<CameraProvider>.Instance.GetScreenPos(playerProvider.MyWorldPos);
        // Places the gauge 100 pixels below the player's screen position.
        pos.y -= 100;
        MovePosition(pos);
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        Lanch();
    }

    private void Lanch()
    {
        Reset();
        isActive = true;
    }

    private void Reset(Obstacle opp, float speedRate)
    {
        Reset();
    }

    private void Reset()
    {
        isActive = false;

        if (fillCor != null)
        {
            StopCoroutine(fillCor);
        }

        ResetFillAmount();
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        isActive = false;
    }

    private void Update()
    {
        // Nothing runs until Lanch sets isActive.
        if (!isActive) return;

        SyncPos();

        var touchInfo = TapUtility.GetTouchInfo();

        float airRate = 1;

        // In the air the gauge keeps following the player, but its fill is frozen.
        if (playerProvider.IsAir)
        {
            return;
        }

        if (touchInfo == TouchInfo.Stationary || touchInfo == TouchInfo.Moved)
        {
            ProgressGauge(airRate);
        }
        else
        {
            DecreaseGauge(airRate);
        }
    }

    private void SyncPos()
    {
        Vector3 vec3 = playerProvider.MyWorldPos;
        vec3.z -= 1.7f;
        // Lerping by deltaTime × smooth eases toward a point just behind the player; with smooth 8
        // at 60 fps it closes about 13% of the gap per frame.
        rectTrans.position = Vector3.Lerp(rectTrans.position, RectTransformUtility.WorldToScreenPoint(Camera.main, vec3), Time.deltaTime * smooth);
    }

    private void ProgressGauge(float rate)
    {
        if (fillArea.FillAmount == maxValue)
        {
            return;
        }

        // At progressSpeed 1 the target rises 1 per second, so going from 0.1 to 0.9 takes about
        // 0.8 s of holding.
        float fillAmount = Mathf.Clamp(fillArea.FillAmount + (progressSpeed * Time.deltaTime * rate), minValue, maxValue);

        UpdateFillAmount(fillAmount, 0.1f);

        if (maxValue <= fillAmount)
        {
            playerProvider.PowerUp();
        }
    }

    private void DecreaseGauge(float airRate)
    {
        if (fillArea.FillAmount == minValue)
        {
            return;
        }

        float decreaseRate = 1.8f;

        if (playerProvider.MyMode == PlayerState.Mode.PowerUp)
        {
            decreaseRate = 2.5f;
        }

        // Draining runs at 1.8× the fill rate, or 2.5× in PowerUp mode. At progressSpeed 1 that is
        // 0.9 to 0.1 in about 0.44 s or 0.32 s.
        float fillAmount = Mathf.Clamp(fillArea.FillAmount - (progressSpeed * decreaseRate * Time.deltaTime * airRate), minValue, maxValue);

        UpdateFillAmount(fillAmount, 0.1f);

        if (fillAmount <= minValue)
        {
            playerProvider.BecomeNormal();
        }
    }
}

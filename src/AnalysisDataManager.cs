/*
 * Gathers one play's stats from the level, player, mover and money singletons and sends them as a
 * single analytics event whose seven parameters are named by PlayRecordKey.
 */
using HyperCasual.Analytics;
using Dralavel;

/// <summary>
/// ユーザーの操作を計測する
/// </summary>
public class AnalysisDataManager : SingletonMonoBehaviour<AnalysisDataManager>
{
    /// <summary>
    /// 記録したいデータを集計し、送信する
    /// </summary>
    public void SendEvent(bool isSuccess)
    {
        // Zero-pads the level to six digits, so level 42 becomes "Normal:000042".
        var stageName = $"Normal:{LevelManager.Instance.CurrentLevel:000000}";

        var player = ((ThisGameManager)GameManager.Instance).Player;

        var mover = player.GetComponent<PlayerMover>();

        var totalAccel = mover.TotalAxcelCount;

        var maxAccelTime = mover.MaxAxcelTime;

        var totalJumpTime = mover.TotalJumpTime;

        var totalNearMiss = player.TotalNearMissCount;

        var totalCoin = MoneyManager.Instance.TotalGetCoinCount;

        // Argument order must match the parameter names in PlayRecordKey; success becomes 1 or 0,
        // and the two float durations are truncated to int, so 2.9 is sent as 2.
        AnalyticsManager.Instance.SendEvent(PlayRecordKey, stageName, isSuccess ? 1 : 0, totalAccel, (int)maxAccelTime, (int)totalJumpTime, totalNearMiss, totalCoin);
    }

    private const string PlayRecord = "play_record";

    public static readonly EventKey<string, int, int, int, int, int, int>
        PlayRecordKey = new EventKey<string, int, int, int, int, int, int>(PlayRecord
            , DefaultEventKeys.ParameterName.StageName
            , DefaultEventKeys.ParameterName.Success
            , "total_accel_count"
            , "max_accel_duration"
            , "total_jump_duration"
            , "total_nearmiss_count"
            , "total_coin_count");
}

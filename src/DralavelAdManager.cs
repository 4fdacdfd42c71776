/*
 * Sets, in Init, the conditions under which an interstitial ad may show for each trigger key and
 * registers them with the ad manager singleton. The getters expose the same key strings to other
 * code. Only the four end-of-play keys and ChangeCarKey get conditions here.
 */
using Dralavel;
using HyperCasual.Ads;
using HyperCasual.Conditions;
using HyperCasual.Calculator;

/// <summary>
/// 広告の管理クラス
/// </summary>
public class DralavelAdManager : SingletonMonoBehaviour<DralavelAdManager>
{
    #region proparty
    /// <summary>
    /// Shared minimum interval, used both since the last interstitial and since the app opened.
    /// </summary>
    private const float interval = 30f;

    private const string LevelClearKey = "LevelClear";
    public string GetLevelClearKey => LevelClearKey;

    private const string CrashKey = "Crashed";
    public string GetCrashKey => CrashKey;

    private const string SubmergedKey = "Submerged";
    public string GetSubmergedKey => SubmergedKey;

    private const string FrameOutKey = "FrameOut";
    public string GetFrameOutKey => FrameOutKey;

    private const string AddCoinKey = "AddCoin";
    public string GetAddCoinKey => AddCoinKey;

    private const string MoreCoinKey = "MoreCoin";
    public string GetMoreCoinKey => MoreCoinKey;

    private const string NewColorKey = "NewColor";
    public string GetNewColorKey => NewColorKey;

    private const string ChangeCarKey = "ChangeCar";
    public string GetChangeCarKey => ChangeCarKey;
    #endregion

    protected override void Awake()
    {
        base.Awake();
        SetParent(GameStructure.Type.Manager);

    }

    public void Init(int adType)
    {

        // Every condition built here also requires an install interval of at least 45.
        var sinceInstall = ConditionFactory.IntervalFromInstall(45f, CompareOperation.GreaterThanOrEqualTo);
        var lastInterstitial = ConditionFactory.IntervalFromLastInterstitialAd(interval, CompareOperation.GreaterThanOrEqualTo);
        var open = ConditionFactory.IntervalFromOpen(interval, CompareOperation.GreaterThanOrEqualTo);
        var last = ConditionFactory.PlayCountFromLastInterstitialAd(3, CompareOperation.GreaterThanOrEqualTo);

        // l1 is the time path, passing when both intervals have reached 30. l2 is the count path,
        // needing 3 plays since the last interstitial. c1 passes if either holds, so a gap of only
        // 10 since the last ad is still allowed after 3 plays.
        var l1 = new AllCondition(sinceInstall, open, lastInterstitial);
        var l2 = new AllCondition(sinceInstall, last);
        var c1 = new AnyCondition(l1, l2);

        AdManager.Instance.SetConditionToShow(LevelClearKey, c1);
        AdManager.Instance.SetConditionToShow(CrashKey, c1);
        AdManager.Instance.SetConditionToShow(SubmergedKey, c1);
        AdManager.Instance.SetConditionToShow(FrameOutKey, c1);

        // ChangeCarKey keeps the same time path, but its count path needs 4 plays instead of 3.
        var last2 = ConditionFactory.PlayCountFromLastInterstitialAd(4, CompareOperation.GreaterThanOrEqualTo);

        var l2_2 = new AllCondition(sinceInstall, last2);
        var c2 = new AnyCondition(l1, l2_2);

        AdManager.Instance.SetConditionToShow(ChangeCarKey, c2);
    }
}

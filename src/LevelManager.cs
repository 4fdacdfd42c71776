using UnityEngine;
using Dralavel;
using PlayerPrefs = HyperCasual.IOUtility.PlayerPrefs;

/// <summary>
/// Stored level is zero-based and the screen shows it plus one, e.g. stored 4 shows as level 5.
/// </summary>
public class LevelManager : SingletonMonoBehaviour<LevelManager>
{
    /// <summary>
    /// キー名
    /// </summary>
    private const string Key = "CurrentLevel";
    /// <summary>
    /// 最高レベル
    /// </summary>
    private const int maxLevel = 99998;

    /// <summary>
    /// 現在のレベル
    /// </summary>
    public int CurrentLevel { get; private set; }
    /// <summary>
    /// 次のレベル
    /// </summary>
    public int NextLevel => CurrentLevel + 1;
    /// <summary>
    /// プレイ画面で表示されるレベル
    /// </summary>
    public int ShownCurrentLevel => CurrentLevel + 1;
    /// <summary>
    /// プレイ毎に加算されるスコア
    /// </summary>
    public int CurrentAddScore => Mathf.Min(ShownCurrentLevel, 999);
    [SerializeField]
    /// <summary>
    /// レベルゲージ
    /// </summary>
    private LevelGauge levelGauge;

    /// <summary>
    /// チェック＆初期化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        SetParent(GameStructure.Type.Manager);

        // Falls back to searching an active object named "MainCanvas" when no gauge is assigned in
        // the inspector.
        if (levelGauge == null)
        {
            levelGauge = GameObject.Find("MainCanvas").GetComponentInChildren<LevelGauge>();
        }

        Init();
    }

    /// <summary>
    /// プログレスバーの制御
    /// </summary>
    public void UpdateProgress(float progressRate)
    {
        levelGauge.UpdateProgressBar(progressRate, 0.25f);
    }


    /// <summary>
    /// データの取得
    /// </summary>
    private void Init()
    {
        // Starts at level 0 when nothing has been saved yet.
        CurrentLevel = PlayerPrefs.LoadEncryptedInt(Key, 0);
    }

    /// <summary>
    /// レベルを加算
    /// </summary>
    public void Increase()
    {
        // Level stops advancing at 99998, so the shown level never goes past 99999.
        if (maxLevel <= CurrentLevel)
        {
            return;
        }
        CurrentLevel++;

        ResistLevel();
    }

    /// <summary>
    /// 現在のレベルを保存する
    /// </summary>
    private void ResistLevel()
    {
        // 保存しておく
        PlayerPrefs.SaveEncryptedInt(Key, CurrentLevel);
    }

    /// <summary>
    /// レベルを直接指定して、変更する
    /// </summary>
    /// <param name="num"> 変更する値</param>
    public void ChangeLevel(int num)
    {
        // Only the saved value changes here; CurrentLevel keeps its old value until Init reads
        // storage again.
        PlayerPrefs.SaveEncryptedInt(Key, num);

        GameManager.Instance.Retry();
    }
}

/*
 * Traffic car obstacle that adds lights, a horn and optional random paint to Obstacle. Lights are
 * shown on activation and hidden before the launch and barrier-crash motions run. Entering a
 * "NearMissArea" trigger plays the horn in 2D. Start asks the current stage's enemy table about
 * this spawner type and, when it lists colour variations, puts a random texture on the model.
 */
using UnityEngine;
using Dralavel;

public class BaseCar : Obstacle
{
    [SerializeField]
    private AudioClip hornSound;
    private ObstacleLight[] lights = default;

    [SerializeField]
    private Vector3 initScale = default;

    private bool isTowCoin = default;
    private const string AchievementKey = "BlowUpCarCount";

    protected override void Awake()
    {
        base.Awake();

        // Lights are collected once here; the loops below expect this array to be filled before
        // any activation.
        lights = GetComponentsInChildren<ObstacleLight>();
    }

    private void Start()
    {
        SetUp();
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].Show();
        }
    }

    public override void Lanch()
    {
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].Hide();
        }
        base.Lanch();
    }

    protected virtual void OnTriggerEnter(Collider col)
    {
        if (!col.gameObject.CompareTag("NearMissArea"))
        {
            return;
        }

        SoundManager.Instance.Play(SoundType.SE, hornSound, SoundManager.Space.TwoD, 0, 0.5f);
    }

    public override void OnCrashBarrier(Vector3 centerPos)
    {
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].Hide();
        }
        base.OnCrashBarrier(centerPos);
    }

    /// <summary>
    /// Builds the car body from a prefab at runtime. It becomes the child named "Model" on the
    /// Obstacle tag and layer, gets a box collider trimmed by 0.01 on x, and replaces mapModel with
    /// a MapModel added to it.
    /// </summary>
    protected void UpdateModel(GameObject prefab)
    {
        GameObject model = Instantiate(prefab);
        model.name = "Model";
        model.tag = "Obstacle";
        model.layer = LayerMask.NameToLayer("Obstacle");
        model.transform.SetParent(transform);
        model.transform.localScale = initScale;

        BoxCollider collider = model.AddComponent<BoxCollider>();
        Vector3 size = collider.size;
        size.x -= 0.01f;
        collider.size = size;

        mapModel = model.AddComponent<MapModel>();
    }

    private void SetUp()
    {
        var stageManager = StageManager.Instance as ThisStageManager;
        var table = stageManager.CurrentEnemyTable;
        var info = table.GetEnemyInfo(MySpawnerType);
        // Spawner types missing from the table, or listed without textures, keep their default
        // look.
        if (info == null)
        {
            return;
        }
        if (!info.HasColorVariation)
        {
            return;
        }

        var tex = info.GetRandomTexture();

        mapModel.UpdateMaterialTexture(tex);
    }

}

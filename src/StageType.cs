/// <summary>
/// Which set of levels a StageTable holds.
/// </summary>
[System.Serializable]
public enum StageType
{
    A,
    B,
    Tutorial
}

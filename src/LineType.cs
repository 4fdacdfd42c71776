/// <summary>
/// Kind of a level floor. Serialized in the LevelTable assets, so add new members only at the
/// end.
/// </summary>
[System.Serializable]
public enum LineType
{
    None,
    White,
    Road,
    Signal,
    Train,
    Building,
    Cliff,
    River,
    Billiards,
    TrainBilliards,
    ThreeLine,
    Horizontal,
    Tutorial_start,
    Tutorial_end,
    RoundAbout,
    Bridge,
    Highway,
    UpRoundAbout,
    MovableBridge,
    DashCarRoad,
    ThroughRoundAbout,
    Asterisk
}

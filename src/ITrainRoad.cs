/// <summary>
/// A road with a crossing; its CrossingAlarm asks it for a train when the alarm ends.
/// </summary>
public interface ITrainRoad
{
    void SpawnTrain();
}

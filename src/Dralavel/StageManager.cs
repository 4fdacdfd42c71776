namespace Dralavel
{
    /// <summary>
    /// Builds the stage for the current level and extends it as the player moves on.
    /// </summary>
    public abstract class StageManager : SingletonMonoBehaviour<StageManager>
    {
        public abstract void CreateStage();

        public abstract void CreateNextFloor();

        public abstract void UpdateCurrentProgress(int floorId);
    }
}

/*
 * Lists the spawner kinds, from road pieces and vehicles to effects and tutorial markers, as one
 * flat set of values.
 */
namespace Dralavel
{
    /// <summary>
    /// Unity stores enum fields by their integer value, so add new members after the last one;
    /// inserting or reordering shifts saved selections.
    /// </summary>
    [System.Serializable]
    public enum SpawnerType
    {
        /// <summary>
        /// Null has the value zero, so any field left unset defaults to it.
        /// </summary>
        Null,
        Road,
        Bus,
        Car,
        AirSpace,
        Tree,
        Goal,
        TrafficSignal,
        Truck,
        TrainRoad,
        Train,
        House,
        Taxi,
        BuildingSpace,
        Cliff,
        River,
        BilliardsRoad,
        BilliardsTrainRoad,
        ThreeLineRoad,
        MeshMaker,
        FanMaker,
        HorizontalRoad,
        Coin,
        CoinEffect,
        Roundabout,
        ObstacleSpawner,
        PraiseEffect,
        BigCoinEffect,
        Tutorial_start,
        Tutorial_end,
        Bridge,
        Ground,
        Waterway,
        SideRoad,
        RailRoad,
        Highway,
        HighwayRoad,
        UpRoundabout,
        HighRoundabout,
        MovableBridge,
        DashCar,
        DashCarRoad,
        SideDashCarRoad,
        SideRoundabout,
        ThroughRoundAbout,
        AsteriskRoad,
        SideAsteriskRoad
    }
}

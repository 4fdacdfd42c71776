namespace Dralavel
{
    /// <summary>
    /// What GroundManager puts beside a floor. Serialized in floor prefabs, so add new members
    /// only at the end.
    /// </summary>
    [System.Serializable]
    public enum SideType
    {
        /// <summary>
        /// Bare ground.
        /// </summary>
        Ground,

        /// <summary>
        /// Ground with houses and trees on it.
        /// </summary>
        MapObjGround,
        Waterway,
        SideRoad,
        RailRoad,
        Highway,
        HighRoundabout,
        SideDashRoad,
        SideRoundabout,
        SideAsteriskRoad
    }
}

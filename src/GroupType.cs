/// <summary>
/// Skin pages of the garage. The values are stored in saved keys and in the SkinTable assets;
/// Special and Skin4 sit on pages 4 and 3 (SkinGroupList.GroupType2Index).
/// </summary>
public enum GroupType
{
    Skin,
    Skin2,
    Skin3,
    Special,
    Skin4
}

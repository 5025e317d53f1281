/// <summary>
/// Resource path prefixes for items, levels, prefabs, effects, atlases and sounds, plus the length
/// of a day.
/// </summary>
public static class Consts
{
    public const string Path_Item_Model = "Models/Items/";
    public const string Path_Data_Item = "Data/Items";
    public const string Path_Level = "Data/levels";
    public const string Path_Prefab = "Prefabs/";
    public const string Path_VFX = "Prefabs/VFX/";
    public const string Path_Atlas = "Atlas/";
    public const string Path_Sound = "Sounds/";

    /// <summary>
    /// 86400 is 24 × 60 × 60, one day in seconds.
    /// </summary>
    public const long oneday_stamp = 86400;
}

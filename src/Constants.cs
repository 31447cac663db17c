public class Constants
{
    public const int StarCount = 3;
}

public enum STAR_TYPE
{
    Obtained,
    Unobtained,
    Max,
}

public enum LevelShowType
{
    Show_All,
    Show_Played,
    Show_UnPlayed,
}

/// <summary>
/// AnimationRandom stays outside the run DropDown..Scatter that BoardOutAnimator draws from.
/// </summary>
public enum BoardOutAnimationType
{
    AnimationDropDown,
    AnimationScatter,
    AnimationRandom,
}

/// <summary>
/// AnimationRandom stays outside the run Shrink..Exchange that BoardShuffleAnimator draws from.
/// </summary>
public enum BoardShuffleAnimationType
{
    AnimationShrink,
    AnimationSpreadCircle,
    AnimationExchange,
    AnimationRandom,
}

public enum TileMatchAnimation
{
    Default,
    Simple,
}

public enum LanguageType
{
    English,
    Korean,
    Chinese,
}

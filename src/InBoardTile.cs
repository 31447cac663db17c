/// <summary>
/// Tile kinds on the board. Types 0 to 34 are plain tiles, each with its own sprite; flowers and
/// seasons are one type each, told apart by their sub type.
/// </summary>
public class InBoardTile
{
    public enum TileType
    {
        tile_flower = 35,
        tile_season = 36,
    }
}

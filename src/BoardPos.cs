using System;

/// <summary>
/// A place on the board in half-tile units: a tile at (x, y) covers x..x+1 and y..y+1 of the grid
/// on layer h.
/// </summary>
[Serializable]
public class BoardPos
{
    public int x;
    public int y;
    public int h;

    public void Set(int posX, int posY, int posH)
    {
        x = posX;
        y = posY;
        h = posH;
    }

    public void Set(BoardPos pos)
    {
        Set(pos.x, pos.y, pos.h);
    }
}

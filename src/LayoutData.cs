using System;
using System.Collections.Generic;

/// <summary>
/// The tile places of one layout, saved with the board.
/// </summary>
[Serializable]
public class LayoutData
{
    public List<BoardPos> m_lstBoardPos = new List<BoardPos>();
}

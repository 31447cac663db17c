/// <summary>
/// Slots of SoundManager.m_arrAudioData, in order.
/// </summary>
public enum SoundIndex
{
    Button,
    TilePick,
    TileMatch,
    TileUnMatch,
    BackgroundMusic,
    GameMusic,
}

/// <summary>
/// Anything advanced by its owner each frame with the elapsed time, instead of by the engine.
/// </summary>
public interface IUpdateAble
{
    void GameUpdate(float fDTime);
}

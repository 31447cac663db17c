/// <summary>
/// Anything that takes game messages: forms, popups, tiles and animators.
/// </summary>
public interface IMsgAble
{
    void HandleMessage(GameMsg msg);
}

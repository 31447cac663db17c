/// <summary>
/// A form on FormManager's stack: it takes messages, is updated by the manager, and frees what it
/// holds when it is popped.
/// </summary>
public interface IBaseForm : IMsgAble, IUpdateAble
{
    void ClearResources();
}

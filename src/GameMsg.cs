/// <summary>
/// A message with an id and a few parameters. The parameter arrays have a fixed length and start
/// at zero, so a parameter nobody set reads 0, 0f or false.
/// </summary>
public class GameMsg
{
    public const int ParamCount = 4;

    public MsgID m_id = MsgID.None;
    public float[] m_fParam = new float[ParamCount];
    public int[] m_nParam = new int[ParamCount];
    public bool[] m_bParam = new bool[ParamCount];
    public object m_object = null;

    public static GameMsg Create(MsgID id)
    {
        return new GameMsg().SetMsgID(id);
    }

    /// <summary>
    /// A new empty message each time.
    /// </summary>
    public static GameMsg None
    {
        get { return new GameMsg(); }
    }

    public GameMsg SetMsgID(MsgID id)
    {
        m_id = id;
        return this;
    }

    public GameMsg SetIntParam(params int[] nParams)
    {
        nParams.CopyTo(m_nParam, 0);
        return this;
    }

    public GameMsg SetFloatParam(params float[] fParams)
    {
        fParams.CopyTo(m_fParam, 0);
        return this;
    }

    public GameMsg SetBooleanParam(params bool[] bParams)
    {
        bParams.CopyTo(m_bParam, 0);
        return this;
    }

    public GameMsg SetObject(object obj)
    {
        m_object = obj;
        return this;
    }
}

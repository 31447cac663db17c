/*
 * Serves the current screen size in pixels through one lazily created instance, reading Unity's
 * Screen on every call, so a resize shows at once.
 */
using UnityEngine;

public class ScreenInfo
{
    static ScreenInfo m_instance = null;

    public static ScreenInfo GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new ScreenInfo();
        }
        return m_instance;
    }

    public float screenWidth
    {
        get { return Screen.width; }
    }

    public float screenHeight
    {
        get { return Screen.height; }
    }

    /// <summary>
    /// Divides by 2f, so an odd width keeps its half: 1081 gives 540.5.
    /// </summary>
    public float screenHalfWidth
    {
        get { return Screen.width / 2f; }
    }

    public float screenHalfHeight
    {
        get { return Screen.height / 2f; }
    }
}

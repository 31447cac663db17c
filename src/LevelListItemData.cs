/*
 * Entry for one level in the list: its index, its layout position inside the content, whether it
 * is the level being played, and the pooled control currently showing it, if any.
 */
using UnityEngine;

public class LevelListItemData // 리스트에 표시하는 아이템
{
    public int m_nLevelIndex;
    /// <summary>
    /// Set by MakeList in content-local coordinates. GameUpdate adds the content's scroll offset to
    /// this value when testing visibility.
    /// </summary>
    public Vector3 m_vLocalPosition;

    // m_attachedControl == null인 경우 사용되지 않고 있는 LevelListItem이다.    
    public LevelListItem m_attachedControl;
    public bool m_bPlayingLevel;

    public LevelListItemData(int nLevelIndex, Vector3 vLocalPosition, bool bPlayingLevel, LevelListItem attachedControl = null)
    {
        m_nLevelIndex = nLevelIndex;
        m_vLocalPosition = vLocalPosition;
        m_attachedControl = attachedControl;
        m_bPlayingLevel = bPlayingLevel;
    }
}

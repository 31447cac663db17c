/*
 * Shows one entry of a level list: its number, minimap, best clear time and a row of star images.
 * The entry is filled from a LevelListItemData and from the player's saved score for the playing
 * category. A shared prefab from ResourceManager is the reference for star positions and original
 * colours. RecoverColorFromPrefab and SetTintColor pair each entry of m_lstImages and m_lstText
 * with the prefab's entry at the same index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelListItem : MonoBehaviour
{
	public Text m_txtLevel;
	public Text m_txtBestTime;
	public Image m_imgMinimap;
	public GameObject m_groupStar;
	public Image[] m_imgStars = new Image[ScoreData.StarCount];

	int m_nLevel = 0;

	public float m_fAnimationTime = 0f;
	public float m_fDelayTime = 0f;

	public List<Image> m_lstImages = new List<Image>();
	public List<Text> m_lstText = new List<Text>();

	public Vector3 m_vStartPos = new Vector3();
	public Vector3 m_vEndPos = new Vector3();
	/// <summary>
	/// The star group is parked at this far-off local position to hide it when the level has no
	/// score.
	/// </summary>
	Vector3 m_vHidePosition = new Vector3(3000f, 1000f);

	LevelListItem m_prefab = null;

	/// <summary>
	/// Set to true when the item is highlighted as the playing level; nothing in this class sets it
	/// back to false.
	/// </summary>
	bool m_bColorModified = false;
    public bool colorModified
    {
        get
        {
            return m_bColorModified;
        }
        set
        {
            m_bColorModified = value;
        }
    }

	void Start()
	{
	}

	void SetStarSprite( int index, Sprite sprite )
	{
		// The sprite is only assigned when it differs from the current one.
		if (m_imgStars[ index ].sprite != sprite) {
			m_imgStars[ index ].sprite = sprite;
		}
	}

	public void SetLevelFromLevelListItemData( LevelListItemData data )
	{
		// The prefab is looked up on the first call and then reused.
		if (m_prefab == null) {
			m_prefab = ResourceManager.GetInstance().m_levelListItem;
        }

		m_nLevel = data.m_nLevelIndex;
		m_imgMinimap.sprite = ResourceManager.GetInstance().GetMinimapSprite( m_nLevel );
		// Levels are shown one-based: index 0 displays "1".
		m_txtLevel.text = (m_nLevel + 1).ToString();

		if (data.m_bPlayingLevel) {
            colorModified = true;
            // The colour is RGB (173, 255, 40). The text keeps its current alpha, while the
            // minimap is forced fully opaque.
            m_txtLevel.color = new Color(173f / 255f, 1f, 40f / 255f, m_txtLevel.color.a);
            m_imgMinimap.color = new Color( 173f / 255f, 1f, 40f / 255f, 1f );
		}

		ScoreData scoreData = PlayerInfo.GetInstance().GetScoreData( GameDB.GetInstance().playingCategory, data.m_nLevelIndex );
		// No score data means the level was never cleared: the stars are hidden and the time shows
		// a placeholder.
		if (scoreData == null) {
			m_groupStar.transform.localPosition = m_vHidePosition;
			m_txtBestTime.text = "__:__";
        } else {
			// The prefab's position is restored because an earlier call on this item may have
			// moved the group to the hide position.
			m_groupStar.transform.localPosition = m_prefab.m_groupStar.transform.localPosition;
			// The clear time is truncated to a whole number before formatting.
			m_txtBestTime.text = GameUtil.TimeToString( (int)scoreData.m_fClearTime );
			for (int i = 0; i < ScoreData.StarCount; i++) {
				m_imgStars[ i ].transform.localPosition = m_prefab.m_imgStars[ i ].transform.localPosition;
				// With m_nStarCount 2, indices 0 and 1 get the obtained sprite and every later
				// index gets the unobtained one.
				if (i < scoreData.m_nStarCount) {
					SetStarSprite( i, ResourceManager.GetInstance().m_sprLevelStar[ (int)STAR_TYPE.Obtained ] );
				} else {
					SetStarSprite( i, ResourceManager.GetInstance().m_sprLevelStar[ (int)STAR_TYPE.Unobtained ] );
				}
			}
		}

		transform.localPosition = data.m_vLocalPosition;
	}

    public void RecoverColorFromPrefab()
    {
        LevelListItem prefab = ResourceManager.GetInstance().m_levelListItem;

        // Both lists must line up index by index with the prefab's lists; null entries here are
        // skipped.
        for( int i=0; i < m_lstImages.Count; i++ )
        {
            if( m_lstImages[i] != null )
            {
                m_lstImages[i].color = prefab.m_lstImages[i].color;
            }
        }

        for( int i=0; i < m_lstText.Count; i++ )
        {
            if( m_lstText[i] != null )
            {
                m_lstText[i].color = prefab.m_lstText[i].color;
            }
        }
    }

    public void SetTintColor(Vector4 color)
    {
        LevelListItem prefab = ResourceManager.GetInstance().m_levelListItem;

        for( int i=0; i < m_lstImages.Count; i++ )
        {
            // The colours multiply per channel; e.g. a prefab white (1,1,1,1) times
            // (0.5,0.5,0.5,1) gives an opaque mid grey.
            m_lstImages[i].color = prefab.m_lstImages[i].color * color;
        }
        for( int i=0; i < m_lstText.Count; i++ )
        {
            m_lstText[i].color = prefab.m_lstText[i].color * color;
        }
    }
}

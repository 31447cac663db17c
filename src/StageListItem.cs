/*
 * Fills one category card: name and icon sprites, a level progress bar and a star progress bar
 * with "done/total" text, and an award mark. The data comes from ResourceManager, PlayerInfo and
 * GameDB. StageList calls Init through SendMessage with the category index.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageListItem : MonoBehaviour
{
    public Image m_imgCategoryName;
    public Image m_imgCateogryIcon;
	public Image m_imgLevelBar;
	public Image m_imgStarBar;
	public Image m_imgAward;
	public Text m_txtLevel;
	public Text m_txtStar;
	public GameObject m_groupProgress;

	/// <summary>
	/// A packed colour value that GameUtil.GetColorByInt turns into the colour for completed
	/// counters.
	/// </summary>
	public const uint CompleteColor = 0xF0EA1CFF;
	int m_nCategoryIndex = -1;

    void Start()
    {
    }

    void Update()
    {
    }

	// 데이터가 아니라 DB 에서 로드. 
	public void Init( int nCategoryIndex )
	{
		m_nCategoryIndex = nCategoryIndex;
		m_imgCategoryName.sprite = ResourceManager.GetInstance().m_sprCategoryName[ nCategoryIndex ];
		// The name image is sized to its sprite's pixel rect.
		m_imgCategoryName.GetComponent<RectTransform>().sizeDelta = m_imgCategoryName.sprite.rect.size;
		// The category currently being played gets a highlight colour of RGB (173, 255, 40).
		if (StageListPopup.GetInstance().playingCategoryIndex == nCategoryIndex) {
            m_imgCategoryName.color = new Color(173f / 255f, 1f, 40f / 255f); // 173, 255, 40
        }
		m_imgCateogryIcon.sprite = ResourceManager.GetInstance().m_sprCategoryIcon[ nCategoryIndex ];

		int nClearLevelCount = PlayerInfo.GetInstance().GetClearLevelCount( nCategoryIndex );
		int nCategoryLevelCount = GameDB.GetInstance().GetLayoutCount( nCategoryIndex );

		int nGetStarCount = PlayerInfo.GetInstance().GetGainStarCount( nCategoryIndex );
		int nMaxStarCount = GameDB.GetInstance().GetLayoutStarCount( nCategoryIndex );

		// The float cast avoids integer division; e.g. 3 of 10 levels gives 0.3 rather than 0.
		m_imgLevelBar.fillAmount = (float)nClearLevelCount / nCategoryLevelCount;
		m_imgStarBar.fillAmount = (float)nGetStarCount / nMaxStarCount;

		m_txtLevel.text = nClearLevelCount + "/" + nCategoryLevelCount;
		m_txtStar.text = nGetStarCount + "/" + nMaxStarCount;

		// One award is counted for clearing every level and one for getting every star. One award
		// uses mark index 0 and both use index 1.
		int nAwardCount = 0;
		if (nClearLevelCount == nCategoryLevelCount) {
			m_txtLevel.color = GameUtil.GetColorByInt( CompleteColor );
			++nAwardCount;
		} 
		if (nGetStarCount == nMaxStarCount) {
			m_txtStar.color = GameUtil.GetColorByInt( CompleteColor );
			++nAwardCount;
		}

		if (nAwardCount > 0) {
			m_imgAward.sprite = ResourceManager.GetInstance().m_sprCategoryAwardMark[ nAwardCount - 1 ];
		} else {
			// With no award, the mark object is hidden.
			m_imgAward.gameObject.SetActive(false);
		}
    }
}

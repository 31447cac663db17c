/*
 * Drives the in-game HUD gauge: a score slider, a combo fill image, star icons with twinkle
 * particles, and a floating score and combo text effect. Start records base positions and colours
 * and publishes the static instance, which OnDestroy clears. Init binds a GameBoard and matches
 * the display to its boardData. While a board is bound, GameUpdate syncs from that boardData each
 * frame, and Reset unbinds it. Whenever a board is bound, the twinkles are hidden while
 * FormManager stacks more than one form. SetScoreEffect starts a 1.5 s text effect that
 * UpdateComboText plays out.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarGageControl : MonoBehaviour, IUpdateAble
{
	/// <summary>
	/// Set only in Start and cleared in OnDestroy, so GetInstance returns null before Start or
	/// after destruction.
	/// </summary>
	private static StarGageControl m_instance = null;
	private GameBoard m_gameBoard = null;

	public Slider m_sliderScore;

	public Image m_imgCombo;

	public GameObject m_groupScore;
	public Text m_txtScore;
	public Text m_txtCombo;

    //////////////////////////////////////////////

    const float AnimationTime = 1.5f;
    float m_fRemainAnimationTime = 0f;
    Vector3 m_vGroupScoreBasePosition;
    Vector3 m_vGroupScoreTargetPosition;
    Vector3 m_vGroupScoreBaseScale;
    Color m_originTextColor;
    int m_nDisplayScore = 0;

    public Sprite[] m_starSprite = new Sprite[(int)STAR_TYPE.Max];
    public Image[] m_imgStars = new Image[Constants.StarCount];
    /// <summary>
    /// Particles are created on demand, at most one per star, each parented under its star image.
    /// </summary>
    ParticleSystem[] m_ptcStarTwinkle = new ParticleSystem[Constants.StarCount];

    public static StarGageControl GetInstance()
    {
        return m_instance;
    }


	void Start ()
	{
        m_fRemainAnimationTime = 0f;
        m_imgCombo.fillAmount = 0f;
        m_sliderScore.value = 0f;
        m_txtScore.text = string.Empty;
        m_txtCombo.text = string.Empty;

        m_vGroupScoreBasePosition = m_groupScore.transform.localPosition;
        // The score group drifts from its base position toward this offset as the effect plays.
        m_vGroupScoreTargetPosition = m_vGroupScoreBasePosition + new Vector3(-15.000001f, -21f, 0f);
        m_vGroupScoreBaseScale = m_groupScore.transform.localScale;
        m_originTextColor = m_txtScore.color;

        m_instance = this;
    }

    void OnDestroy()
    {
        m_instance = null;
    }

    public void Init( GameBoard gameBoard )
    {
        m_gameBoard = gameBoard;

        m_sliderScore.value = m_gameBoard.boardData.gageRatio;
        // The combo ratio maps into 0.082 to 0.918 of the fill; e.g. 0 gives 0.082, 0.5 gives 0.5
        // and 1 gives 0.918.
        m_imgCombo.fillAmount = 0.082f + 0.836f * m_gameBoard.boardData.m_fComboRatio;

        // Every twinkle is removed first so none is left over from a previous board before the
        // earned stars get theirs.
        for (int i = 0; i < Constants.StarCount; i++)
        {
            DetachStarTwinkleParticle(i);
        }

        for( int i=0; i < Constants.StarCount; i++ )
        {
            if( i < m_gameBoard.boardData.starCount )
            {
                m_imgStars[i].sprite = m_starSprite[(int)STAR_TYPE.Obtained];
                AttachStarTwinkleParticle(i);
            }
            else
            {
                m_imgStars[i].sprite = m_starSprite[(int)STAR_TYPE.Unobtained];
            }
        }
    }

    private void AttachStarTwinkleParticle(int nStarIndex)
    {
        // The null check lets this be called every frame for earned stars without creating
        // duplicates.
        if (m_ptcStarTwinkle[nStarIndex] == null)
        {
            ParticleSystem ptcStarTwinkle = GameObject.Instantiate(ResourceManager.GetInstance().m_ptcStarGageTwinkle);
            GameUtil.TransformSetParent(m_imgStars[nStarIndex].transform, ptcStarTwinkle.transform);
            ptcStarTwinkle.transform.localPosition = new Vector3(-4.8f, 10.3f, 0f);
            ptcStarTwinkle.transform.localScale = new Vector3(2f, 2f, 2f);
            m_ptcStarTwinkle[nStarIndex] = ptcStarTwinkle;
        }
    }

    private void DetachStarTwinkleParticle(int nStarIndex)
    {
        if (m_imgStars[nStarIndex] != null)
        {
            // Every child of the star image is destroyed, and the slot is cleared so Attach can
            // create a new particle later.
            GameUtil.DestroyAllChildren(m_imgStars[nStarIndex].gameObject);
            m_ptcStarTwinkle[nStarIndex] = null;
        }
    }

    public void DetachAllStarTwinkleParticle()
    {
        for (int i = 0; i < m_ptcStarTwinkle.Length; i++)
        {
            DetachStarTwinkleParticle(i);
        }
    }

    public void Reset()
    {
        m_gameBoard = null;
        m_txtScore.text = string.Empty;
        m_txtCombo.text = string.Empty;

        for ( int i = 0; i < Constants.StarCount; i++ )
        {
            m_imgStars[i].sprite = m_starSprite[(int)STAR_TYPE.Unobtained];
            DetachStarTwinkleParticle(i);

            m_sliderScore.value = 0f;
            m_imgCombo.fillAmount = 0f;
        }
    }

    public void GameUpdate(float fDTime)
    {
        // Nothing is updated while no board is bound, i.e. before Init or after Reset.
        if (m_gameBoard == null) return;

        // Twinkles are hidden while another form is stacked above and shown again otherwise;
        // SetActive is only called when the state actually changes.
        if (FormManager.GetInstance().stackCount > 1)
            {
                for (int i = 0; i < Constants.StarCount; i++)
                {
                    if (m_ptcStarTwinkle[i] != null && m_ptcStarTwinkle[i].gameObject.activeSelf != false)
                    {
                        m_ptcStarTwinkle[i].gameObject.SetActive( false );
                    }
                }
        } else {
			for (int i = 0; i < Constants.StarCount; i++) {
				if (m_ptcStarTwinkle[i] != null && m_ptcStarTwinkle[i].gameObject.activeSelf != true) {
					m_ptcStarTwinkle[i].gameObject.SetActive( true );
				}
			}
		}

		m_sliderScore.value = m_gameBoard.boardData.gageRatio;

		m_imgCombo.fillAmount = 0.082f + 0.836f * m_gameBoard.boardData.m_fComboRatio;

        for (int i = 0; i < Constants.StarCount; i++)
        {
            if (i < m_gameBoard.boardData.starCount)
            {
                // The sprite swap and scale pop happen only on the frame a star is first earned.
                if (m_imgStars[i].sprite != m_starSprite[(int)STAR_TYPE.Obtained])
                {
                    m_imgStars[i].sprite = m_starSprite[(int)STAR_TYPE.Obtained];
                    iTween.ScaleFrom(m_imgStars[i].gameObject, iTween.Hash("scale", new Vector3(0.8f, 0.8f, 0.8f), "easeType", "easeOutBack", "time", 0.5f));
                }

                AttachStarTwinkleParticle(i);
            }
            else if (m_imgStars[i].sprite != m_starSprite[(int)STAR_TYPE.Unobtained])
            {
                // A star that is lost goes back to the unobtained sprite and loses its twinkle.
                m_imgStars[i].sprite = m_starSprite[(int)STAR_TYPE.Unobtained];
                DetachStarTwinkleParticle(i);
            }
        }

		UpdateComboText(fDTime);
	}

    public void UpdateComboText(float fDTime)
    {
        // 반짝거리면서 퍼진다. 
        float fTintAlpha = m_gameBoard.m_vTintColor.w;
        if (m_fRemainAnimationTime > 0f)
        {
            // t runs from 0 to 1 as the remaining time falls from 1.5 s to 0, e.g. 0.75 s left
            // gives t = 0.5. The eased e drives the drift and the fade.
            float t = 1f - (m_fRemainAnimationTime / AnimationTime);
            float e = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseInQuint, t, 0f, 1f, 1f);
            m_groupScore.transform.localPosition = m_vGroupScoreBasePosition + (m_vGroupScoreTargetPosition - m_vGroupScoreBasePosition) * e;
            // Alpha is (1 - e) scaled by the board's tint alpha, so the text also dims whenever
            // the board is tinted.
            m_txtScore.color = new Color(m_originTextColor.r, m_originTextColor.g, m_originTextColor.b, (1f - e) * fTintAlpha);
            m_txtCombo.color = new Color(m_originTextColor.r, m_originTextColor.g, m_originTextColor.b, (1f - e) * fTintAlpha);
            // A positive score starts 0.5 above the base scale and shrinks back; otherwise the
            // scale stays at the base.
            if (m_nDisplayScore >  0)
            {
                e = ((1f - e) * 0.5f);
            }
            else
            {
                e = 0f;
            }
            m_groupScore.transform.localScale = new Vector3(m_vGroupScoreBaseScale.x + e, m_vGroupScoreBaseScale.y + e, m_vGroupScoreBaseScale.z + e);
            m_fRemainAnimationTime -= fDTime;

            // The texts are cleared once the effect ends.
            if (m_fRemainAnimationTime <= 0f)
            {
                m_txtScore.text = string.Empty;
                m_txtCombo.text = string.Empty;
            }
        }
    }

    public void SetScoreEffect( int nScore, int nComboCount )
    {
        m_txtScore.text = string.Empty;
        m_txtCombo.text = string.Empty;
        m_txtScore.text = nScore.ToString();
        m_nDisplayScore = nScore;
        // Combo text appears only for a positive combo count, and otherwise stays empty.
        if (nComboCount > 0 )
        {
            m_txtCombo.text = "x" + nComboCount;
        }
        // Calling this again while an effect is playing restarts it from the beginning.
        m_fRemainAnimationTime = AnimationTime;
    }
}

/*
 * Shows the level-clear result. SetResultData stores the board data, records the score with
 * PlayerInfo and pushes the opening state, which GameUpdate then drives frame by frame. The
 * opening state first spreads the background fill. It then reveals stars, emotion, score, status
 * and buttons on staggered iTween delays, and waits for them before switching to the idle state.
 * The idle state may add a review popup and turns buttons and the back key into m_retMsg, which
 * the closing fade returns to FormManager. HandleMessage handles background and foreground fades
 * itself and forwards every other message to the Fsm.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultPopup : MonoBehaviour, IBaseForm, IMsgAble, IUpdateAble
{
    /// <summary>
    /// Fill range of m_imgBG while the background spreads. fillAmount eases from 0.29 toward 0.7
    /// and is snapped to 0.7 at the end.
    /// </summary>
    const float MinFanAngle = 0.29f;
    const float MaxFanAngle = 0.7f;

    public Image m_imgBG;

    public GameObject m_groupStar;
    /// <summary>
    /// The opening state's Enter touches every slot below Constants.StarCount, so each one must
    /// reference an image.
    /// </summary>
    public Image[] m_imgStars = new Image[Constants.StarCount];

    public Image m_imgEmotion;
    public Image m_imgScore;

    public GameObject m_groupStatus;
    public GameObject m_groupButtons;

    public Text m_txtTime;
    public Text m_txtShuffle;
    public Text m_txtHint;
    public Text m_txtUndo;
    public Text m_txtScore;
    public Image m_imgNewRecord;

    Fsm<ResultPopup> m_fsm;

    MsgID m_retMsg;

    BoardData m_boardData;
    /// <summary>
    /// True only when this level already had a score before this clear and AddScoreData returned
    /// true.
    /// </summary>
    bool m_bNewRecord;

    IFsmState<ResultPopup> m_stateOpen = new StateOpen();
    IFsmState<ResultPopup> m_stateNormal = new StateNormal();
    IFsmState<ResultPopup> m_stateClose = new StateClose();

    ResultPopup()
    {
        m_fsm = new Fsm<ResultPopup>(this);
    }

    // Use this for initialization
    void Start()
    {
        // Start pushes no state; the Fsm begins only when SetResultData is called.
        m_retMsg = MsgID.None;

        AdManager.GetInstance().ShowBarAD();
    }

    #region STATE_OPEN

    public void SetResultData(BoardData boardData)
    {
        // Checked before AddScoreData so it reflects the score stored before this clear. On a
        // first clear it is true, so m_bNewRecord stays false even if AddScoreData returns true,
        // and no record badge is shown.
        bool scoreDataNull = PlayerInfo.GetInstance().GetScoreData(boardData.m_nCategoryIndex, boardData.m_nLevelIndex) == null;
        m_boardData = boardData;

        bool newRecord = PlayerInfo.GetInstance().AddScoreData(boardData.m_nCategoryIndex, new ScoreData(boardData));
        m_bNewRecord = (!scoreDataNull) && (newRecord);

        // m_boardData is assigned above because the opening state's Enter reads it.
        m_fsm.PushState(m_stateOpen);
    }

    public class StateOpen : IFsmState<ResultPopup>
    {
        const float FanSpreadTime = 0.5f;
        const float ScoreAnimationTime = 1f;
        const float StarAnimationTime = 0.8f;
        const float StarAnimationInterval = 0.4f;

        /// <summary>
        /// Phase of the opening. Phase 0 spreads the background. Phase 1 waits for the staggered
        /// reveal tweens and then switches to the idle state.
        /// </summary>
        int m_nStep;
        /// <summary>
        /// Counts up during phase 0. For phase 1 it is loaded with the total reveal length and
        /// counts down.
        /// </summary>
        float m_fAnimationTime;

        public StateOpen()
        {

        }

        public override void Enter(GameMsg msg)
        {
            m_nStep = 0;

            m_fAnimationTime = 0;

            // All stars are hidden first; phase 0 later shows only the first starCount of them.
            for (int i = 0; i < Constants.StarCount; i++)
            {
                m_owner.m_imgStars[i].gameObject.SetActive(false);
            }

            int nEmotionIndex = 0;
            // The emotion sprite index is the star count, plus one when the gauge is exactly full
            // (gageRatio equals 1f exactly). For example, 2 stars with gageRatio 1 gives index 3,
            // and with 0.99 gives index 2.
            nEmotionIndex += m_owner.m_boardData.starCount;
            if (m_owner.m_boardData.gageRatio == 1f)
            {
                nEmotionIndex++;
            }
            m_owner.m_imgEmotion.sprite = ResourceManager.GetInstance().m_spriteEmotions[nEmotionIndex];


            m_owner.m_imgNewRecord.gameObject.SetActive(false);
            // The texts are filled now but stay hidden, with everything else, until the fan has
            // spread.
            m_owner.m_txtScore.text = m_owner.m_boardData.currentScore.ToString();
            m_owner.m_txtHint.text = m_owner.m_boardData.hintCount.ToString();
            m_owner.m_txtShuffle.text = m_owner.m_boardData.shuffleCount.ToString();
            m_owner.m_txtUndo.text = m_owner.m_boardData.undoCount.ToString();
            m_owner.m_txtTime.text = GameUtil.TimeToString((int)m_owner.m_boardData.clearTime);

            m_owner.m_groupStar.gameObject.SetActive(false);
            m_owner.m_imgEmotion.gameObject.SetActive(false);
            m_owner.m_imgScore.gameObject.SetActive(false);
            m_owner.m_groupStatus.gameObject.SetActive(false);
            m_owner.m_groupButtons.gameObject.SetActive(false);
        }

        public override void Update(float fDTime)
        {
            switch (m_nStep)
            {
                case 0:
                    {
                        m_fAnimationTime += fDTime;

                        // The first frame at or past 0.5 s finishes the fan and starts every
                        // reveal tween at once, each with its own delay.
                        if (m_fAnimationTime >= FanSpreadTime)
                        {
                            // Snapped to the maximum because the last eased frame before the
                            // cutoff can stop short of 0.7.
                            m_owner.m_imgBG.fillAmount = MaxFanAngle;

                            m_fAnimationTime = 0;
                            m_nStep++;

                            m_owner.m_groupStar.gameObject.SetActive(true);
                            m_owner.m_imgEmotion.gameObject.SetActive(true);
                            m_owner.m_imgScore.gameObject.SetActive(true);
                            m_owner.m_groupStatus.gameObject.SetActive(true);
                            m_owner.m_groupButtons.gameObject.SetActive(true);

                            float fAnimationDelay = 0f;

                            for (int i = 0; i < Constants.StarCount; i++)
                            {
                                // Only earned stars animate. Each earned star after the first adds
                                // 0.4 s of delay, so with 3 stars the delays are 0, 0.4 and 0.8 s.
                                if (i < m_owner.m_boardData.starCount)
                                {
                                    if (i > 0)
                                    {
                                        fAnimationDelay += StarAnimationInterval;
                                    }

                                    m_owner.m_imgStars[i].gameObject.SetActive(true);
                                    // Each star shrinks from five times its local size while
                                    // fading in over 0.8 s, starting at its own delay.
                                    iTween.ScaleFrom(
                                        m_owner.m_imgStars[i].gameObject,
                                        iTween.Hash(
                                            "scale", new Vector3(5f, 5f, 5f),
                                            "easeType", "easeInQuint",
                                            "time", StarAnimationTime,
                                            "islocal", true,
                                            "delay", fAnimationDelay
                                        )
                                    );
                                    iTween.FadeFrom(
                                        m_owner.m_imgStars[i].gameObject,
                                        iTween.Hash(
                                            "a", 0f,
                                            "easeType", "easeInQuint",
                                            "time", StarAnimationTime,
                                            "delay", fAnimationDelay
                                        )
                                    );

                                    // One firework is created per earned star and parented to the
                                    // popup. The star's world position is converted into the
                                    // popup's local space so the effect sits on the star. A start
                                    // delay of the star's delay plus 0.8 s fires it as the star
                                    // finishes landing.
                                    ParticleSystem particle = Instantiate<ParticleSystem>(ResourceManager.GetInstance().m_ptcResultFireWork);
                                    GameUtil.TransformSetParent(m_owner.transform, particle.transform);
                                    particle.transform.localPosition = m_owner.transform.worldToLocalMatrix.MultiplyPoint(m_owner.m_imgStars[i].transform.position);
                                    ParticleSystem.MainModule main = particle.main;
                                    main.startDelay = fAnimationDelay + StarAnimationTime;
                                }
                            }

                            // Uses the last star's delay, which is 0 with one star or none. In
                            // that case the emotion gets no entrance tween and the buttons fade in
                            // at once. With 2 stars it is 0.4 + 0.8 = 1.2 s.
                            float fEmotionDelay = (fAnimationDelay > 0) ? (fAnimationDelay + StarAnimationTime) : 0f;

                            iTween.FadeFrom(
                                m_owner.m_imgScore.gameObject,
                                iTween.Hash(
                                    "a", 0f,
                                    "easeType", "easeOutQuint",
                                    "time", 0.5f
                                )
                            );
                            iTween.FadeFrom(
                                m_owner.m_groupStatus.gameObject,
                                iTween.Hash(
                                    "a", 0f,
                                    "easeType", "easeOutQuint",
                                    "time", 0.5f
                                )
                            );

                            // The record badge fades and bounces in 0.5 s after the reveal starts,
                            // whatever the star timing.
                            if (m_owner.m_bNewRecord == true)
                            {
                                m_owner.m_imgNewRecord.gameObject.SetActive(true);

                                iTween.FadeFrom(
                                    m_owner.m_imgNewRecord.gameObject,
                                    iTween.Hash(
                                        "a", 0f,
                                        "easeType", "easeOutQuint",
                                        "time", 0.5f,
                                        "delay", 0.5f
                                    )
                                );
                                iTween.ScaleFrom(
                                    m_owner.m_imgNewRecord.gameObject,
                                    iTween.Hash(
                                        "scale", new Vector3(2f, 2f, 2f),
                                        "easeType", "easeOutBounce",
                                        "time", 0.5f,
                                        "delay", 0.5f
                                    )
                                );
                            }

                            if (fEmotionDelay > 0f)
                            {
                                // The emotion image animates once the last star lands: with 3
                                // stars, after 1.6 seconds.
                                fAnimationDelay = fEmotionDelay;
                                iTween.ScaleFrom(
                                    m_owner.m_imgEmotion.gameObject,
                                    iTween.Hash(
                                        "scale", new Vector3(2f, 2f, 2f),
                                        "easeType", "easeOutBounce",
                                        "time", 1f,
                                        "islocal", true,
                                        "delay", fAnimationDelay
                                    )
                                );
                                iTween.FadeFrom(
                                    m_owner.m_imgEmotion.gameObject,
                                    iTween.Hash(
                                        "a", 0f,
                                        "easeType", "easeInQuint",
                                        "time", 1f,
                                        "delay", fAnimationDelay
                                    )
                                );

                                // The buttons wait half a second past the emotion's start, for
                                // example 1.6 + 0.5 = 2.1 s with 3 stars.
                                fEmotionDelay += 0.5f;
                            }

                            iTween.FadeFrom(
                                m_owner.m_groupButtons.gameObject,
                                iTween.Hash(
                                    "a", 0f,
                                    "easeType", "easeInQuint",
                                    "time", 0.5f,
                                    "delay", fEmotionDelay
                                )
                            );
                            // Phase 1 counts this total down, so the idle state begins one second
                            // after the buttons start fading in. That is 3.1 s with 3 stars and 1
                            // s with one star.
                            m_fAnimationTime = fEmotionDelay + ScoreAnimationTime;
                        }
                        else
                        {
                            float fNormalizedValue = m_fAnimationTime / FanSpreadTime;
                            // The normalized time 0 to 1 passes through the EaseInQuint curve and
                            // is then mapped onto the fill range. An eased value of 0.5 gives 0.29
                            // + 0.41 × 0.5 = 0.495.
                            fNormalizedValue = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseInQuint, fNormalizedValue, 0f, 1f, 1f, FanSpreadTime, 0.5f);

                            float fAngle = MinFanAngle + (MaxFanAngle - MinFanAngle) * fNormalizedValue;

                            m_owner.m_imgBG.fillAmount = fAngle;
                        }
                    }
                    break;
                case 1:
                    {
                        m_fAnimationTime -= fDTime;

                        if (m_fAnimationTime <= 0f)
                        {
                            // Runs in the first frame where the countdown reaches zero or below.
                            m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Ignores every message, so clicks and the back key do nothing until the reveal is over.
        /// </summary>
        public override void HandleMessage(GameMsg msg)
        {

        }
    }
    #endregion

    public void GameUpdate(float fDTime)
    {
        m_fsm.Update(fDTime);
    }

    public void HandleMessage(GameMsg msg)
    {
        // Background and foreground messages are handled here whatever the state; everything else
        // goes to the Fsm.
        switch (msg.m_id)
        {
            case MsgID.GameMsg_FormEnterBackground:
                {
                    // Fades the whole popup, children included, to transparent.
                    iTween.FadeTo(
                        this.gameObject,
                        iTween.Hash(
                            "alpha", 0f,
                            "time", 0.5f
                        )
                    );
                    break;
                }
            case MsgID.GameMsg_FormEnterForeground:
                {
                    // Restores each part separately: the background to 0.78 alpha and the content
                    // groups to full opacity.
                    iTween.FadeTo(
                        m_imgBG.gameObject,
                        iTween.Hash(
                            "alpha", 0.78f,
                            "time", 0.5f
                        )
                    );
                    iTween.FadeTo(
                        m_groupStar.gameObject,
                        iTween.Hash(
                            "alpha", 1,
                            "time", 0.5f
                        )
                    );
                    iTween.FadeTo(
                        m_imgEmotion.gameObject,
                        iTween.Hash(
                            "alpha", 1,
                            "time", 0.5f
                        )
                    );
                    iTween.FadeTo(
                        m_imgScore.gameObject,
                        iTween.Hash(
                            "alpha", 1,
                            "time", 0.5f
                        )
                    );
                    iTween.FadeTo(
                        m_groupStatus.gameObject,
                        iTween.Hash(
                            "alpha", 1,
                            "time", 0.5f
                        )
                    );
                    iTween.FadeTo(
                        m_groupButtons.gameObject,
                        iTween.Hash(
                            "alpha", 1,
                            "time", 0.5f
                        )
                    );
                    break;
                }
            default:
                {
                    m_fsm.HandleMessage(msg);
                    break;
                }
        }
    }

    public void ClearResources()
    {
        AdManager.GetInstance().HideBarAD();
    }

    public void OnClickRestartGame()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);

        // Only the idle state acts on this; the opening and closing states drop it.
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_RestartGame));
    }

    public void OnClickNextGame()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);

        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_NextGame));
    }

    public void OnClickGotoMainMenu()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);

        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_GotoMainMenu));
    }

    #region STATE_NORMAL
    public class StateNormal : IFsmState<ResultPopup>
    {
        public StateNormal()
        {

        }

        /// <summary>
        /// Runs each time the idle state is entered, which is once the reveal has finished. The
        /// review popup is given to FormManager.PushFormBack while this popup stays open.
        /// </summary>
        public override void Enter(GameMsg msg)
        {
            // Popup review page if user cleared more than one
            if (SocialManager.GetInstance().userConnectReviewPage == false && PlayerInfo.GetInstance().GetTotalClearLevelCount() > 1)
            {
                // 1 out of 3
                if (Random.Range(0, 3) == 0)
                {
                    // Random.Range with integer bounds excludes the upper bound, so it yields 0, 1
                    // or 2, and the popup is created only for 0.
                    FormManager.GetInstance().PushFormBack(Instantiate<ReviewPopup>(ResourceManager.GetInstance().m_reviewPopup));
                }
            }
        }

        public override void HandleMessage(GameMsg msg)
        {
            switch (msg.m_id)
            {
                case MsgID.System_OnKeyBack:
                    {
                        // The back key counts as choosing the next game.
                        m_owner.m_retMsg = MsgID.GameMsg_NextGame;
                        m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                    }
                    break;
                case MsgID.GameMsg_RestartGame:
                case MsgID.GameMsg_NextGame:
                case MsgID.GameMsg_GotoMainMenu:
                    {
                        // Stored as given and returned to FormManager after the fade-out.
                        m_owner.m_retMsg = msg.m_id;

                        m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                    }
                    break;
            }
        }
    }
    #endregion

    #region STATE_CLOSE
    public class StateClose : IFsmState<ResultPopup>
    {
        public StateClose()
        {

        }

        /// <summary>
        /// The fade-out completion comes back as SceneAnimationCompleted through the default branch
        /// of ResultPopup.HandleMessage.
        /// </summary>
        public override void Enter(GameMsg msg)
        {
            // Play Animation
            iTween.FadeTo(
                m_owner.gameObject,
                iTween.Hash(
                    "alpha", 0f,
                    "time", 0.5f,
                    "easeType", "easeOutQuad",
                    "oncompletetarget", m_owner.gameObject,
                    "oncomplete", "HandleMessage",
                    "oncompleteparams", GameMsg.Create(MsgID.GameMsg_SceneAnimationCompleted)
                )
            );
        }

        public override void HandleMessage(GameMsg msg)
        {
            switch (msg.m_id)
            {
                case MsgID.GameMsg_SceneAnimationCompleted:
                    {
                        // Every path into this state sets m_retMsg first, so the form is popped
                        // with the player's choice.
                        FormManager.GetInstance().PopFormByObject(m_owner, m_owner.m_retMsg);
                    }
                    break;
            }
        }
    }
    #endregion
}

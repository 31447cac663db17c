/*
 * Drives the title screen: it scales the background to cover the screen, slides the title image
 * and button group in, and responds to continue, quick start, level select and exit. A state
 * machine with pushed states handles the flow. Opening level select enters StatePopup, which
 * stacks a slide-out state and, when the form regains the foreground, a slide-in state. Starting a
 * game waits 0.15 s, pushes the game form, stops this form taking messages, fades out and removes
 * the clouds, then removes the title form and switches music.
 */
#region TITLE FORM

using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Diagnostics;

// =============================================
// CLASS IMPLEMENTATION
// =============================================
public class TitleForm : MonoBehaviour, IBaseForm {

    // =============================================
    // UI
    // =============================================
    // 배경 이미지 
    public SpriteRenderer m_sprBackground;
    public Image m_imgTitle;
    public GameObject m_groupButton;
    public Text m_postMaskText;
    /// <summary>
    /// Index 0 is the continue button, which the open state hides when no save file exists.
    /// </summary>
    public List<Button> m_lstButton;

    // =============================================
    // MEMBER VARIABLES
    // =============================================
    public ParticleSystem[] m_particleCloud = new ParticleSystem[2];
    /// <summary>
    /// Every slide and fade completion returns through iTween calling HandleMessage on this object,
    /// which forwards to this machine.
    /// </summary>
    private Fsm<TitleForm>  m_fsm;

    /// <summary>
    /// Horizontal offsets from the resting x that park the title to the left and the buttons to the
    /// right; for example, a title resting at x = 0 is hidden at x = -750.
    /// </summary>
    const float ImgTitleHideDistance = -750f;
    const float GroupButtonHideDistance = 350f;
    /// <summary>
    /// Resting x positions captured in Start before the open state moves the objects. Both slide
    /// helpers compute their targets from these values.
    /// </summary>
    float  m_fTitleBaseX;
    float  m_fGroupButtonBaseX;

    #region STATE CLASS


    #region STATE - Open
    public class StateOpen : IFsmState<TitleForm> {

        // ========================================
        public override void Enter( GameMsg msg )
        {
            // Without a save there is nothing to continue, so the continue button is hidden.
            if (!GameMediator.SaveFileExist())
            {
                m_owner.m_lstButton[0].gameObject.SetActive(false);
            }

            // Jumps the title and buttons to their hidden offsets so ComeInControl can slide them
            // back to the base x recorded in Start.
            m_owner.m_imgTitle.transform.localPosition = new Vector3(m_owner.m_imgTitle.transform.localPosition.x + ImgTitleHideDistance,
                                                                     m_owner.m_imgTitle.transform.localPosition.y,
                                                                     m_owner.m_imgTitle.transform.localPosition.z);

            m_owner.m_groupButton.transform.localPosition = new Vector3(m_owner.m_groupButton.transform.localPosition.x + GroupButtonHideDistance,
                                                                        m_owner.m_groupButton.transform.localPosition.y,
                                                                        m_owner.m_groupButton.transform.localPosition.z);

            // 타이틀 화면 fade 인다.
            iTween.FadeFrom(m_owner.m_sprBackground.gameObject, iTween.Hash("alpha", 0, "easeType", "easeOutQuad", "time", 0.8f));

            // Slides in after a 0.6 s delay. The button group's move completion is the message
            // that advances to the normal state.
            m_owner.ComeInControl(0.6f);
        }

        // ========================================
        public override void HandleMessage( GameMsg msg )
        {
            switch( msg.m_id )
            {
            case MsgID.GameMsg_SceneAnimationCompleted:
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
                break;
            }
        }
    }
    #endregion

    #region STATE - Normal
    public class StateNormal : IFsmState<TitleForm> {

        // ========================================
        public override void Enter( GameMsg msg )
        {
            // The mask text is hidden only in the normal state. Exit turns it back on whenever
            // another state replaces this one.
            m_owner.m_postMaskText.gameObject.SetActive(false);
        }

        // ========================================
        public override void HandleMessage( GameMsg msg )
        {
            switch( msg.m_id )
            {
            case MsgID.GameMsg_TitleContinueGame:
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                break;

            case MsgID.GameMsg_TitleQuickStartGame:
                // Quick start discards any save and picks a level before closing, so the game
                // starts fresh.
                GameMediator.RemoveSaveFile();
                GameDB.GetInstance().SetPlayingLevelWithMinimumUnPlayedGame();
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                break;

            case MsgID.GameMsg_TitleSelectLevel:
                // The stage list popup is created from the resource template and handed to the
                // form manager, then the title switches to StatePopup.
                FormManager.GetInstance().PushFormBack(Instantiate<StageListPopup>(ResourceManager.GetInstance().m_stageListPopup));
                m_owner.m_fsm.PopAndPushState(m_owner.m_statePopup);
                break;

            case MsgID.GameMsg_TitleExit:
            case MsgID.System_OnKeyBack:
                // 그냥 끈다.
                Process.GetCurrentProcess().Kill();
                break;

            default:
                break;
            };
        }

        // ========================================
        public override void Exit()
        {
            m_owner.m_postMaskText.gameObject.SetActive(true);
        }
    }
    #endregion

    #region STATE - ShowPopup
    public class StateShowPopup : IFsmState<TitleForm> {

        // ========================================
        public override void Enter( GameMsg msg )
        {
            // Slides the controls out after 0.1 s. The completion pops this state so StatePopup is
            // on top again.
            m_owner.GoAwayControl(0.1f);
        }

        // ========================================
        public override void HandleMessage( GameMsg msg )
        {
            switch( msg.m_id )
            {
            case MsgID.GameMsg_SceneAnimationCompleted:
                m_owner.m_fsm.PopState();
                break;
            }
        }
    }
    #endregion

    #region STATE - Popup
    public class StatePopup : IFsmState<TitleForm> {

        // ========================================
        public override void Enter( GameMsg msg )
        {
            // Entering stacks ShowPopup on top, so the slide-out runs while StatePopup waits
            // underneath.
            m_owner.m_fsm.PushState(m_owner.m_stateShowPopup);
        }

        // ========================================
        public override void HandleMessage( GameMsg msg )
        {
            switch( msg.m_id )
            {
            case MsgID.GameMsg_FormEnterForeground:
                // Stacks HidePopup to slide the controls back in when the form is in the
                // foreground again.
                m_owner.m_fsm.PushState(m_owner.m_stateHidePopup);
                break;

            case MsgID.GameMsg_StartNewGame:
                // A game started from the stage list discards the save before the title closes.
                GameMediator.RemoveSaveFile();
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                break;
            };
        }

        // ========================================
        public override void Resume(IFsmState<TitleForm> topState)
        {
            // Only a return from HidePopup ends the popup state. A return from ShowPopup leaves it
            // waiting for the stage list.
            if (topState == m_owner.m_stateHidePopup)
            {
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateNormal);
            }
        }
    }
    #endregion

    #region STATE - HidePopup
    public class StateHidePopup : IFsmState<TitleForm> {

        // ========================================
        public override void Enter( GameMsg msg )
        {
            // Slides the controls back to their base x after 0.1 s. Completion pops this state,
            // which triggers StatePopup.Resume.
            m_owner.ComeInControl(0.1f);
        }

        // ========================================
        public override void HandleMessage( GameMsg msg )
        {
            switch( msg.m_id )
            {
            case MsgID.GameMsg_SceneAnimationCompleted:
                m_owner.m_fsm.PopState();
                break;
            }
        }
    }
    #endregion

    #region STATE - Close
    public class StateClose : IFsmState<TitleForm> {

        // ========================================
        int m_nStep;
        /// <summary>
        /// Step counter and timer for a one-shot delayed action: step 0 counts time, and later
        /// steps do nothing while the fade runs.
        /// </summary>
        float m_fAnimationTime;
        public override void Enter( GameMsg msg )
        {
            m_nStep = 0;
            m_fAnimationTime = 0F;
        }

        // ========================================
        public override void Update( float fDTime )
        {
            if (m_nStep == 0)
            {
                // For example, at 30 fps (about 0.033 s a frame) the 0.15 s threshold is passed on
                // the fifth frame.
                m_fAnimationTime += fDTime;
                if (m_fAnimationTime > 0.15f)
                {
                    // Advancing the step stops this block from running again, so the game form is
                    // created only once.
                    m_fAnimationTime = 0f;
                    m_nStep++;

                    // Title Form을 닫고 다음 씬을 부를 수 있도록한다.
                    FormManager.GetInstance().PushFormBack(Instantiate<GameForm>(ResourceManager.GetInstance().m_gameForm));

                    // 씬이 바뀌고 있는 중에는 메시지를 받지 않게 한다.
                    FormManager.GetInstance().SetFormMessageAcceptable(m_owner, false);

                    // 배경을 fade out한다.
                    iTween.FadeTo (m_owner.gameObject, iTween.Hash("alpha", 0, "time", 1
                                                                   , "oncompletetarget", m_owner.gameObject
                                                                   , "oncomplete",  "HandleMessage"
                                                                   , "oncompleteparams", GameMsg.Create(MsgID.GameMsg_SceneAnimationCompleted)));

                    // The clouds stop emitting and are destroyed 0.1 s later, while the 1 s fade
                    // is still running.
                    for (int i = 0; 
                         i < m_owner.m_particleCloud.Length; 
                         ++i)
                    {
                        m_owner.m_particleCloud[i].Stop();
                        Destroy(m_owner.m_particleCloud[i].gameObject, 0.1f);
                    }
                }
            }
        }

        // ========================================
        public override void HandleMessage( GameMsg msg )
        {
            switch( msg.m_id )
            {
            case MsgID.GameMsg_SceneAnimationCompleted:
                // The form is removed only after the fade completes, and the music then switches
                // from the title track to the game track.
                FormManager.GetInstance().PopFormByObject(m_owner, MsgID.None);
                {
                    SoundManager.GetInstance().StopBgmSound(SoundIndex.BackgroundMusic);
                    SoundManager.GetInstance().PlaySound(SoundIndex.GameMusic);
                }
                break;
            }
        }
    }
    #endregion
    #endregion

    #region STATE INSTANCE
    // 상태 생성
    IFsmState<TitleForm> m_stateOpen         = new StateOpen();
    IFsmState<TitleForm> m_stateNormal       = new StateNormal();
    IFsmState<TitleForm> m_stateShowPopup    = new StateShowPopup();
    IFsmState<TitleForm> m_statePopup        = new StatePopup();
    IFsmState<TitleForm> m_stateHidePopup    = new StateHidePopup();
    IFsmState<TitleForm> m_stateClose        = new StateClose();
    #endregion

    #region CONSTRUCTOR & DESTRUCTOR
    private TitleForm() {
        m_fsm = new Fsm<TitleForm>( this );
    }
    #endregion
    #region MONO BEHAVIOUR

    // ========================================
    public void ClearResources()
    {
        // intentionally left empty
    }

    // ========================================
    void Start()
    {
        // ========================================
        // INITIALIZE
        // ========================================
        // 배경 이미지 배율을 설정해준다.
        float screenRatio = ScreenInfo.GetInstance().screenWidth / m_sprBackground.sprite.rect.width;
        // Scales the background to cover the screen, fitting width first and then height if it
        // falls short. Example: a 720x1280 screen and a 1024x1024 sprite give 720/1024 ≈ 0.703 and
        // a height of 720, which is below 1280, so the ratio becomes 1280/1024 = 1.25.
        float imageHeight = m_sprBackground.sprite.rect.height * screenRatio;
        if (imageHeight < ScreenInfo.GetInstance().screenHeight)
        {
            screenRatio = ScreenInfo.GetInstance().screenHeight / m_sprBackground.sprite.rect.height;
        }
        m_sprBackground.transform.localScale = new Vector3(screenRatio, screenRatio, screenRatio);

        // 배경음 그런거 넣을 거면 여기다 
        SoundManager.GetInstance().StopBgmSound(SoundIndex.GameMusic);
        // The game track is stopped first so only the title track plays.
        SoundManager.GetInstance().PlaySound(SoundIndex.BackgroundMusic);
        // The mask text is sized to the whole screen, so it spans the full view whenever it is
        // shown.
        m_postMaskText.GetComponent<RectTransform>().sizeDelta = new Vector2(ScreenInfo.GetInstance().screenWidth, ScreenInfo.GetInstance().screenHeight);

        // Base positions must be read before PushState, because the open state moves both objects
        // to their hidden offsets.
        m_fTitleBaseX = m_imgTitle.transform.localPosition.x;
        m_fGroupButtonBaseX = m_groupButton.transform.localPosition.x;

        // 스타트 Form 오픈
        m_fsm.PushState(m_stateOpen);

        // Multi-touch is turned off, so only single touches register while the title is shown.
        Input.multiTouchEnabled = false;
    }

    #endregion
    #region METHODS

    // ========================================
    public void GameUpdate( float fDTime )
    {
        m_fsm.Update(fDTime);
        return;
    }

    // ========================================
    public void HandleMessage(GameMsg msg)
    {
        m_fsm.HandleMessage(msg);
    }

    // ========================================
    public void OnClickContinue()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);
        // Clicks become messages, so only the state that handles them acts; during slides they are
        // ignored.
        m_fsm.HandleMessage(GameMsg.None.SetMsgID(MsgID.GameMsg_TitleContinueGame));
    }
    public void OnClickQuickStart()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);
        m_fsm.HandleMessage(GameMsg.None.SetMsgID(MsgID.GameMsg_TitleQuickStartGame));
    }
    public void OnClickSelectLevel()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);
        m_fsm.HandleMessage(GameMsg.None.SetMsgID(MsgID.GameMsg_TitleSelectLevel));
    }
    public void OnClickExit()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);
        m_fsm.HandleMessage(GameMsg.None.SetMsgID(MsgID.GameMsg_TitleExit));
    }
    #endregion
    #region METHOD - PRIVATE

    // ========================================
    void GoAwayControl( float fDelay = 0f )
    {
        float fAnimationTime = 1f;
        // The fades have no delay but the moves do; for example, with a 0.1 s delay, the alpha
        // starts changing before the slide begins.
        iTween.FadeTo(m_imgTitle.gameObject, iTween.Hash("a", 0f, "time", fAnimationTime));
        iTween.FadeTo(m_groupButton.gameObject, iTween.Hash("a", 0f, "time", fAnimationTime));

        iTween.MoveTo(m_imgTitle.gameObject, iTween.Hash(
           "x", m_fTitleBaseX + ImgTitleHideDistance
           , "easeType", "easeOutQuint"
           , "islocal", true
           , "time", fAnimationTime, "delay", fDelay));

        // Only the button group move reports completion, so a single SceneAnimationCompleted
        // arrives after the delay plus 1 s.
        iTween.MoveTo(m_groupButton.gameObject, iTween.Hash(
            "x", m_fGroupButtonBaseX + GroupButtonHideDistance
            , "easeType", "easeOutQuint"
            , "islocal", true
            , "time", fAnimationTime, "delay", fDelay
            , "oncompletetarget", gameObject, "oncomplete",  "HandleMessage"
            , "oncompleteparams", GameMsg.Create(MsgID.GameMsg_SceneAnimationCompleted)
            ));
    }

    // ========================================
    void ComeInControl( float fDelay = 0f )
    {
        float fAnimationTime = 1f;
        // Mirror of GoAwayControl: fades to full alpha and slides both objects back to their base
        // x.
        iTween.FadeTo(m_imgTitle.gameObject, iTween.Hash("a", 1f, "time", fAnimationTime));
        iTween.FadeTo(m_groupButton.gameObject, iTween.Hash("a", 1f, "time", fAnimationTime));

        iTween.MoveTo(m_imgTitle.gameObject, iTween.Hash(
            "x", m_fTitleBaseX
            , "easeType", "easeOutQuint"
            , "islocal", true
            , "time", fAnimationTime, "delay", fDelay));

        // The single completion message comes from this move, after the delay plus 1 s.
        iTween.MoveTo(m_groupButton.gameObject, iTween.Hash(
            "x", m_fGroupButtonBaseX
            , "easeType", "easeOutQuint"
            , "islocal", true
            , "time", fAnimationTime, "delay", fDelay
            , "oncompletetarget", gameObject, "oncomplete",  "HandleMessage"
            , "oncompleteparams", GameMsg.Create(MsgID.GameMsg_SceneAnimationCompleted)
            ));
    }
    #endregion
}
#endregion

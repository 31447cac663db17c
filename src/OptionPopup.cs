/*
 * Presents the options screen and writes each control change straight into the GameOption
 * singleton. Opening scales the panel in vertically, fills the controls from the current options,
 * and shows a mask. In the normal state, UI callbacks arrive as messages carrying a float, bool or
 * int and are applied one at a time. Closing scales the panel out and, if the tile art or gauge
 * setting differs from the value saved in Start, notifies the form behind before removal.
 * Background art changes are forwarded to the form behind at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionPopup : MonoBehaviour, IBaseForm {

    // =============================================
    // UI
    // =============================================
    public GameObject[] m_groups = new GameObject[3];
    public Slider m_bgmControl;
    public Slider m_efmControl;
    public Slider m_brightnessControl;
    public Toggle m_highlightControl;
    public Toggle m_autoZoomInControl;
    public Toggle m_autoReshuffleControl;
    public Toggle m_showGageControl;
    public Dropdown m_languageControl;
    /// <summary>
    /// Shown while the open and close scale animations run, and hidden once the normal state is
    /// entered.
    /// </summary>
    public Text m_postMask;
    /// <summary>
    /// Each child holds, as its second child, the Toggle for one background index. Child order must
    /// match GameOption.backgroundIndex.
    /// </summary>
    public GameObject m_groupBackgroundArts;
    /// <summary>
    /// Each direct child carries the Toggle for one tile index, in the same order as
    /// GameOption.tileIndex.
    /// </summary>
    public GameObject m_groupTileArts;

    // =============================================
    // MEMBER VARIABLES
    // =============================================
    private Fsm<OptionPopup>  m_fsm;

    /// <summary>
    /// Snapshot taken in Start. The close state compares it with the current options to decide
    /// which changes the form behind must hear about.
    /// </summary>
    private int m_nPrevTileIndex;
    private bool m_bPrevShowGage;

    #region STATE CLASS

    #region STATE - Open
    public class StateOpen : IFsmState<OptionPopup> {

        // ========================================
        public override void Enter( GameMsg msg )
        {
            float fAnimationTime = 0.3f;
            m_owner.m_postMask.gameObject.SetActive(true);
            // Scales from a flattened y of 0.01 back to the current scale in 0.3 s. Completion
            // returns through HandleMessage.
            iTween.ScaleFrom(m_owner.gameObject, iTween.Hash("scale", new Vector3(1f, 0.01f, 1f), "easeType", "easeInOutQuad",
                                                             "time", fAnimationTime, "islocal", true,
                                                             "oncompletetarget", m_owner.gameObject, "oncomplete", "HandleMessage"
                                                             , "oncompleteparams", GameMsg.Create(MsgID.GameMsg_SceneAnimationCompleted)));
            // Setting Unity control values fires their change callbacks. Those messages reach the
            // open state, which handles only the completion message, so filling the controls
            // changes no options.
            m_owner.InitControl();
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
    public class StateNormal : IFsmState<OptionPopup> {

        // ========================================
        public override void Enter( GameMsg msg )
        {
            m_owner.m_postMask.gameObject.SetActive(false);
        }

        // ========================================
        public override void HandleMessage( GameMsg msg )
        {
            switch( msg.m_id )
            {
            case MsgID.GameMsg_BGMRatioChanged:
                // Float settings take the slider value from the first float parameter; for
                // example, a BGM slider at 0.4 sets backgroundSoundRatio to 0.4.
                GameOption.GetInstance().backgroundSoundRatio = msg.m_fParam[0];
                break;

            case MsgID.GameMsg_EFMRatioChanged:
                GameOption.GetInstance().effectSoundRatio = msg.m_fParam[0];
                break;

            case MsgID.GameMsg_BrightnessRatioChanged:
                GameOption.GetInstance().tileShadowRatio = msg.m_fParam[0];
                break;

            // Boolean settings play a click sound and take the toggle's isOn from the first bool
            // parameter.
            case MsgID.GameMsg_UseDefaultTileHighlightChanged:
                SoundManager.GetInstance().PlaySound(SoundIndex.Button);
                GameOption.GetInstance().useDefaultHighlight = msg.m_bParam[0];
                break;

            case MsgID.GameMsg_UseAutoZoomInChanged:
                SoundManager.GetInstance().PlaySound(SoundIndex.Button);
                GameOption.GetInstance().useAutoZoomIn = msg.m_bParam[0];
                break;

            case MsgID.GameMsg_UseAutoReshuffleChanged:
                SoundManager.GetInstance().PlaySound(SoundIndex.Button);
                GameOption.GetInstance().useAutoReshuffle = msg.m_bParam[0];
                break;

            case MsgID.GameMsg_ShowGageChanged:
                SoundManager.GetInstance().PlaySound(SoundIndex.Button);
                GameOption.GetInstance().showGage = msg.m_bParam[0];
                break;

            case MsgID.GameMsg_TileMatchAnimationChanged:
                SoundManager.GetInstance().PlaySound(SoundIndex.Button);
                // The int parameter is cast straight to the enum, so the index order of the UI
                // must match the enum's values.
                GameOption.GetInstance().tileMatchAnimationType = (TileMatchAnimation)msg.m_nParam[0];
                break;

            case MsgID.GameMsg_LanguageChanged:
                SoundManager.GetInstance().PlaySound(SoundIndex.Button);
                GameOption.GetInstance().languageType = (LanguageType)msg.m_nParam[0];
                break;

            case MsgID.GameMsg_BackgroundArtChanged:
                SoundManager.GetInstance().PlaySound(SoundIndex.Button);
                GameOption.GetInstance().backgroundIndex = msg.m_nParam[0];
                // The background change is passed on immediately. The tile art change waits until
                // the popup closes.
                FormManager.GetInstance().SendMessageToBehindForm(m_owner, msg);
                break;

            case MsgID.GameMsg_TileArtChanged:
                SoundManager.GetInstance().PlaySound(SoundIndex.Button);
                GameOption.GetInstance().tileIndex = msg.m_nParam[0];
                break;

            case MsgID.System_OnKeyBack:
            case MsgID.GameMsg_BtnMsgBack:
                SoundManager.GetInstance().PlaySound(SoundIndex.Button);
                // The click is played here for both back sources, because OnClickBack only sends
                // the message.
                m_owner.m_fsm.PopAndPushState(m_owner.m_stateClose);
                break;
                
            default:
                break;

            }
        }
    }
    #endregion

    #region STATE - Close
    public class StateClose : IFsmState<OptionPopup> {
        public override void Enter( GameMsg msg )
        {
            float fAnimationTime = 0.3f;
            m_owner.m_postMask.gameObject.SetActive(true);
            // Flattens the panel to a y scale of 0.01 in 0.3 s, then the completion message
            // removes the popup.
            iTween.ScaleTo(m_owner.gameObject, iTween.Hash("scale", new Vector3(1f, 0.01f, 1f), "easeType", "easeInOutQuad",
                                                           "time", fAnimationTime, "islocal", true,
                                                           "oncompletetarget", m_owner.gameObject, "oncomplete", "HandleMessage"
                                                           , "oncompleteparams", GameMsg.Create(MsgID.GameMsg_SceneAnimationCompleted)));

            // 타일이 바뀌면 바뀔 수 있게 한다.
            if (m_owner.m_nPrevTileIndex != GameOption.GetInstance().tileIndex)
            {
                // Compares only the final index with the one saved at Start; for example,
                // switching tiles 2 to 5 and back to 2 sends nothing.
                FormManager.GetInstance().SendMessageToBehindForm(m_owner, GameMsg.Create(MsgID.GameMsg_TileArtChanged).SetIntParam(GameOption.GetInstance().tileIndex));
            }
            if (m_owner.m_bPrevShowGage != GameOption.GetInstance().showGage)
            {
                // Sent only when showGage ends up different from its value at Start.
                FormManager.GetInstance().SendMessageToBehindForm(m_owner, GameMsg.Create(MsgID.GameMsg_ShowGageChanged).SetIntParam(GameOption.GetInstance().tileIndex));
            }
        }

        // ========================================
        public override void HandleMessage( GameMsg msg )
        {
            switch( msg.m_id )
            {
            case MsgID.GameMsg_SceneAnimationCompleted:
                // No result is handed back; the change notifications were already sent on entering
                // this state.
                FormManager.GetInstance().PopFormByObject(m_owner, MsgID.None);
                break;
            }
        }
    }
    #endregion
    #endregion

    #region STATE INSTANCE
    // 상태 생성
    IFsmState<OptionPopup> m_stateOpen         = new StateOpen();
    IFsmState<OptionPopup> m_stateNormal       = new StateNormal();
    IFsmState<OptionPopup> m_stateClose        = new StateClose();
    #endregion

    #region CONSTRUCTOR & DESTRUCTOR
    private OptionPopup() {
        m_fsm = new Fsm<OptionPopup>( this );
    }
    #endregion
    #region MONO BEHAVIOUR

    // ========================================
    void Start()
    {
        // ========================================
        // INITIALIZE
        // ========================================
        m_nPrevTileIndex = GameOption.GetInstance().tileIndex;
        // Read before the open state starts, so the snapshot holds the values from before any
        // edits.
        m_bPrevShowGage = GameOption.GetInstance().showGage;

        m_fsm.PushState(m_stateOpen);

        // Hidden again in ClearResources.
        AdManager.GetInstance().ShowBarAD();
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
    public void ClearResources()
    {
        AdManager.GetInstance().HideBarAD();
    }

    // ========================================
    private void InitControl()
    {
        // Copies every stored option into its control. It is called from the open state before the
        // panel finishes scaling in.
        m_bgmControl.value = GameOption.GetInstance().backgroundSoundRatio;
        m_efmControl.value = GameOption.GetInstance().effectSoundRatio;
        m_brightnessControl.value = GameOption.GetInstance().tileShadowRatio;
        m_highlightControl.isOn = GameOption.GetInstance().useDefaultHighlight;
        m_autoZoomInControl.isOn = GameOption.GetInstance().useAutoZoomIn;
        m_autoReshuffleControl.isOn = GameOption.GetInstance().useAutoReshuffle;
        m_showGageControl.isOn = GameOption.GetInstance().showGage;
        m_languageControl.value = (int)GameOption.GetInstance().languageType;

        // Turns on the Toggle for the stored background. The stored index must be a valid child
        // index of the group, or GetChild fails.
        m_groupBackgroundArts.transform.GetChild(GameOption.GetInstance().backgroundIndex).GetChild(1).GetComponent<Toggle>().isOn = true;
        m_groupTileArts.transform.GetChild(GameOption.GetInstance().tileIndex).GetComponent<Toggle>().isOn = true;
    }   

    // ========================================
    public void OnClickBack()
    {
        // No sound is played here; the normal state plays it when it handles the back message.
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_BtnMsgBack));
    }
    public void OnClickMoreGame()
    {
        // Calls the social manager directly, bypassing the state machine, so it responds in any
        // state.
        SocialManager.GetInstance().OpenMoreGame();
    }

    public void OnBGMSlideChanged(Slider control)
    {
        // Slider callbacks wrap the current value as a float parameter for the normal state to
        // apply.
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_BGMRatioChanged).SetFloatParam(control.value));
    }
    public void OnEFMSlideChanged(Slider control)
    {
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_EFMRatioChanged).SetFloatParam(control.value));
    }
    public void OnBrightnessChanged(Slider control)
    {
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_BrightnessRatioChanged).SetFloatParam(control.value));
    }
    public void OnDefaultTileHighlightChanged(Toggle control)
    {
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_UseDefaultTileHighlightChanged).SetBooleanParam(control.isOn));
    }
    public void OnAutoZoomInChanged(Toggle control)
    {
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_UseAutoZoomInChanged).SetBooleanParam(control.isOn));
    }
    public void OnAutoReshuffleChanged(Toggle control)
    {
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_UseAutoReshuffleChanged).SetBooleanParam(control.isOn));
    }
    public void OnShowGageChanged(Toggle control)
    {
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_ShowGageChanged).SetBooleanParam(control.isOn));
    }
    public void OnTileMatchAnimationChanged(int nIndex)
    {
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_TileMatchAnimationChanged).SetIntParam(nIndex));
    }
    public void OnLanguageChanged(Dropdown control)
    {
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_LanguageChanged).SetIntParam(control.value));
    }
    public void OnBackgroundArtChanged(int nIndex)
    {
        // The callback can also arrive for a toggle being switched off. Only a toggle that is now
        // on sends a message, so choosing a new art applies one index.
        if (m_groupBackgroundArts.transform.GetChild(nIndex).GetChild(1).GetComponent<Toggle>().isOn)
        {
            m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_BackgroundArtChanged).SetIntParam(nIndex));
        }
    }
    public void OnTileArtChanged(int nIndex)
    {
        // Same on-only filter as the background arts, so only the newly selected tile index is
        // sent.
        if (m_groupTileArts.transform.GetChild(nIndex).GetComponent<Toggle>().isOn)
        {
            m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_TileArtChanged).SetIntParam(nIndex));
        }
    }
    #endregion

}

/*
 * Panel of a stage button and show-type toggles for the level list, run by a state machine that
 * cycles ready, open, normal, close and back to ready. Each UI handler plays the button sound and
 * sends a message to the current state. In the normal state, those messages are forwarded to
 * FormManager; the other states drop them. Start shrinks the whole panel when m_imgFB is wider
 * than the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class LevelListController : MonoBehaviour, IUpdateAble, IMsgAble
{
    public Image m_imgFB;
    Fsm<LevelListController> m_fsm;

    IFsmState<LevelListController> m_stateReady = new StateReady();
    IFsmState<LevelListController> m_stateOpen = new StateOpen();
    IFsmState<LevelListController> m_stateNormal = new StateNormal();  
    IFsmState<LevelListController> m_stateClose = new StateClose();

    LevelListController()
    {
        m_fsm = new Fsm<LevelListController>(this);        
    }

    void Start()
    {        
        SetDefaultState();      
        // Scales the panel uniformly so m_imgFB fits the screen width. Example: screen 720 and
        // image 1080 give a scale of 0.667. The panel is never scaled up.
        if (ScreenInfo.GetInstance().screenWidth < m_imgFB.GetComponent<RectTransform>().rect.width)
        {
            float scale = ScreenInfo.GetInstance().screenWidth / (m_imgFB.GetComponent<RectTransform>().rect.width);
            this.transform.localScale = new Vector3(scale, scale, scale);
        }        
    }

    void SetDefaultState()
    {
        if (m_fsm.topState == null)
        {
            m_fsm.PushState(m_stateReady);
        }
    }

    public void GameUpdate(float fDTime)
    {
        m_fsm.Update(fDTime);
    }

    public void HandleMessage(GameMsg msg)
    {
        SetDefaultState();
        m_fsm.HandleMessage(msg);
    }

    //이벤트매니저 취급
    #region UI Event    
    public void OnClickStage()
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_LevelListShowStageClicked));
    }

    /// <summary>
    /// The toggle handlers act only when a toggle turns on, so switching one off sends no message
    /// and plays no sound.
    /// </summary>
    public void OnClickAll(Toggle control)
    {
        if (control.isOn)
        {
            SoundManager.GetInstance().PlaySound(SoundIndex.Button);
            m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_LevelListShowAllClicked));
        }
    }

    public void OnClickPlayed(Toggle control)
    {
        if (control.isOn)
        {
            SoundManager.GetInstance().PlaySound(SoundIndex.Button);
            m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_LevelListShowPlayedClicked));
        }
    }

    public void OnClickUnPlayed(Toggle control)
    {
        if (control.isOn)
        {
            SoundManager.GetInstance().PlaySound(SoundIndex.Button);
            m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_LevelListShowUnPlayedClicked));
        }
    }
    #endregion // UI Event    
}

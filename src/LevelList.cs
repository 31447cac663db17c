/*
 * Shows a horizontally scrolling, two-row list of the levels in the playing category. It keeps one
 * LevelListItemData per level and attaches pooled LevelListItem controls only to entries near the
 * visible screen. A state machine drives it: messages and per-frame updates go to the top state,
 * and the open state calls MakeList to rebuild the entries. After the states run each frame,
 * GameUpdate detaches controls from entries scrolled more than half an item past either screen
 * edge and gives idle controls to entries that are back in view. A click on an item becomes a
 * level-clicked message carrying that level's index, which is sent into the state machine.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class LevelList : MonoBehaviour, IMsgAble, IUpdateAble
{
    /// <summary>
    /// Scroll content that holds the pooled item controls as children. MakeList sets its width, and
    /// its local x is the scroll offset that the visibility tests add to each entry's x.
    /// </summary>
    public RectTransform m_contents;

    public Scrollbar m_scrollBar;
    public ScrollRect m_scrollRect;    
    Fsm<LevelList> m_fsm;
    LevelShowType m_levelShowType;
    ListItemRecycler m_listItemRecycler;

    /// <summary>
    /// Each state is a per-instance object, and Resume handlers identify states by comparing these
    /// references.
    /// </summary>
    IFsmState<LevelList> m_stateReady = new StateReady();
    IFsmState<LevelList> m_stateOpen = new StateOpen();
    IFsmState<LevelList> m_stateNormal = new StateNormal();
    IFsmState<LevelList> m_stateChangeShowType = new StateChangeShowType();
    IFsmState<LevelList> m_stateClose = new StateClose();

    List<LevelListItemData> m_lstItemData = new List<LevelListItemData>();

    /// <summary>
    /// Builds the state machine in the constructor so it exists before Start or any message
    /// arrives. No state is pushed until SetDefaultState runs.
    /// </summary>
    LevelList()
    {
        m_fsm = new Fsm<LevelList>(this);        
    }

    void Start()
    {
        CheckListItemRecycler();
        SetDefaultState();
    }

    /// <summary>
    /// Builds the recycler once from m_contents' current children, parking them at (1000, 1000).
    /// Start, GameUpdate and MakeList all call this, so whichever runs first creates it.
    /// </summary>
    void CheckListItemRecycler()
    {
        if (m_listItemRecycler == null)
        {
            m_listItemRecycler = new ListItemRecycler(m_contents.gameObject, new Vector3(1000, 1000));
        }
    }

    /// <summary>
    /// Updates the top state, then resyncs controls with the scroll position. Example: with
    /// screenWidth 1080 and itemWidth 256, an entry at screen x -200 (below -128) loses its
    /// control, and one at 500 gets a control if one is idle.
    /// </summary>
    public void GameUpdate(float fDTime)
    {        
        CheckListItemRecycler();
        m_fsm.Update(fDTime);

        // This fixed width is used only for the visibility band; MakeList lays items out with the
        // width it measures.
        const float itemWidth = 256;        

        // 스크롤 중 화면에 보여지지 않는 아이템을 제거..
        float screenWidth = ScreenInfo.GetInstance().screenWidth;
        for (int i = 0; i < m_lstItemData.Count; i++)
        {
            LevelListItemData data = m_lstItemData[i];
            // Screen-space x of the entry: its position inside the content plus the content's
            // current scroll offset.
            float position = data.m_vLocalPosition.x + m_contents.transform.localPosition.x;

            // 맨 우측, 맨 좌측
            if (position < -itemWidth/2 || position > screenWidth + itemWidth/2)
            {                
                if (data.m_attachedControl != null)
                {
                    // Sends the control back to the idle pool off-screen. Clearing the reference
                    // marks the entry as unattached so the next pass can attach a control to it
                    // again.
                    m_listItemRecycler.DeleteItem(data.m_attachedControl);
                    data.m_attachedControl = null;
                }
            }            
        }
        // 화면에 배치되되 control이 붙어있지 않은 아이템을 제어 컨트롤에 배치..
        for (int i = 0; i < m_lstItemData.Count; i++)
        {
            LevelListItemData data = m_lstItemData[i];
            float position = data.m_vLocalPosition.x + m_contents.transform.localPosition.x;

            // 맨 우측, 맨 좌측
            if (position < -itemWidth / 2 || position > screenWidth + itemWidth/2)
            {
                continue;
            }
                                  
            if (data.m_attachedControl == null)                
            {
                // CreateItem returns null when no control is idle. The entry then stays unattached
                // and is retried on the next frame.
                LevelListItem item = m_listItemRecycler.CreateItem();
                if (item != null)
                {
                    data.m_attachedControl = item;
                    // A reused control may last have shown another level, so it is refilled from
                    // this entry.
                    data.m_attachedControl.SendMessage("SetLevelFromLevelListItemData", data);

                    // Copying the index into a local makes the lambda capture this entry's value.
                    // Removing the old listeners makes a reused button fire only for its new
                    // level.
                    int paramIndex = data.m_nLevelIndex;
                    data.m_attachedControl.GetComponent<Button>().onClick.RemoveAllListeners();
                    data.m_attachedControl.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        OnLevelListItemClick(paramIndex);
                    });
                }                
            }
        }
    }

    /// <summary>
    /// Pushes the ready state only when the stack is empty, so the repeated calls from Start and
    /// HandleMessage have no effect once a state exists.
    /// </summary>
    void SetDefaultState()
    {
        if (m_fsm.topState == null)
        {
            m_fsm.PushState(m_stateReady);
        }
    }

    public void HandleMessage(GameMsg msg)
    {
        SetDefaultState();
        switch (msg.m_id)
        {  
        // This message is consumed here and never reaches the states.
        case MsgID.GameMsg_InActiveGameObjectOutOfScreen: break;            
        default: 
            m_fsm.HandleMessage(msg);
            break;
        }
    }   

    public void OnLevelListItemClick(int nIndex)
    {
        SoundManager.GetInstance().PlaySound(SoundIndex.Button);
        m_fsm.HandleMessage(GameMsg.Create(MsgID.GameMsg_LevelListItemClicked).SetIntParam(nIndex));
    }    

    /// <summary>
    /// Rebuilds the entries for the current show type, placing them in columns of two: a top item
    /// and a bottom item that share one x. Only entries that get a control while the pool lasts are
    /// configured here; GameUpdate attaches controls to the rest later.
    /// </summary>
    void MakeList()
    {        
        CheckListItemRecycler();        

        const float heightMargin = 16;
        const float margin = 16;

        float xPosition = margin;
        float rightPosition = margin;
        float itemWidth = 0f;
        float itemHeight = 0;
        float contentsHeight = m_contents.GetComponent<RectTransform>().sizeDelta.y;

        int nCategory = GameDB.GetInstance().playingCategory;
        int nCategoryLevelCount = GameDB.GetInstance().playingCategoryLevelCount;

        // 리스트의 모든 아이템을 숨기고 버퍼를 비운다.
        m_listItemRecycler.HideAllItems();
        // Returns every control to the idle pool and drops the old entries, so no entry keeps a
        // stale attachment.
        m_lstItemData.Clear();

        // Load Sprites
        ResourceManager.GetInstance().LoadMinimapSprites(nCategory);

        int count = 0;
        for (int i = 0; i < nCategoryLevelCount; i++)
        {
            ScoreData sData = PlayerInfo.GetInstance().GetScoreData(nCategory, i);
            // Show_Played keeps only levels that have score data and Show_UnPlayed keeps only
            // levels without it. Any other show type keeps every level.
            if ((m_levelShowType == LevelShowType.Show_Played && sData == null)
                || (m_levelShowType == LevelShowType.Show_UnPlayed && sData != null))
            {
                continue;
            }

            // 아이템을 재활용해서.. 만들자.
            LevelListItem item = m_listItemRecycler.CreateItem();
            // Item size is measured only from the first kept entry, and only if it got a control.
            if (item != null && count == 0)
            {
                itemWidth = item.GetComponent<RectTransform>().rect.width;
                itemHeight = item.GetComponent<RectTransform>().rect.height;
            }

            // Even counts go to the top row and odd counts to the bottom row, both shifted down by
            // contentsHeight/20. Example: with contentsHeight 400 and itemHeight 100, count 0 sits
            // at y -200+66-20=-154 and count 1 at -200-66-20=-286.
            Vector3 vPosition = new Vector3(xPosition + (itemWidth / 2), -contentsHeight / 2 + ((count % 2 == 0) ? itemHeight / 2 + heightMargin : -(itemHeight / 2 + heightMargin)) - (contentsHeight/20/*Offset*/));
            // The playing flag is set only for the entry whose category and level match the ones
            // StageListPopup reports as playing.
            m_lstItemData.Add(new LevelListItemData(i, vPosition, nCategory == StageListPopup.GetInstance().playingCategoryIndex && i == StageListPopup.GetInstance().playingLevelIndex,  item));

            // 아이템 설정
            if (item != null)
            {                
                item.SendMessage("SetLevelFromLevelListItemData", m_lstItemData[m_lstItemData.Count - 1]);

                // 다음 레벨 선택..
                int nLevel = i;
                item.GetComponent<Button>().onClick.RemoveAllListeners();
                item.GetComponent<Button>().onClick.AddListener(() => {
                    OnLevelListItemClick(nLevel);
                });
            }
            

            // x advances only after the bottom item of each column. Example: with itemWidth 200,
            // column 0 is centered at 116, then rightPosition becomes 216 and xPosition 232, so
            // column 1 is centered at 332.
            if (count % 2 == 1)
            {
                rightPosition = xPosition + itemWidth;
                xPosition = rightPosition + margin;
            }
            count++;
        }

        // With an odd number of entries, the last column holds only a top item and rightPosition
        // was never moved past it. Example: with 3 entries and itemWidth 200, rightPosition goes
        // from 216 to 432, giving a content width of 448.
        if (m_lstItemData.Count > 0 && m_lstItemData.Count % 2 == 1)
        {
            rightPosition = xPosition + itemWidth; //There is no first item
        }
        m_contents.GetComponent<RectTransform>().sizeDelta = new Vector2(rightPosition + margin, contentsHeight);
    }
}

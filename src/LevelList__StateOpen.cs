/*
 * Animates the list items into view. Enter first rebuilds the list with MakeList and sets the
 * scroll bar to 0. Each attached item whose screen x lies within 128 of the screen edges is moved
 * at once to a y offset by one content height plus 32, then eased back to its current position
 * with EaseOutQuad over 0.5 s after a random delay. On the Update after every item finishes, the
 * state pops, and the state below continues in Resume: ready swaps to normal, and change-show-type
 * pops itself.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class LevelList : MonoBehaviour, IMsgAble, IUpdateAble
{
    //GameList 상승효과 
    public class StateOpen : IFsmState<LevelList>
    {
        const float AnimationTime = 0.5f;
        bool m_bAnimationCompleted;
        List<LevelListItem> m_lstAniItem = new List<LevelListItem>();
        public override void Enter(GameMsg msg)
        {
            m_lstAniItem.Clear();
            m_bAnimationCompleted = false;
            // make the list item.        
            m_owner.MakeList();
            // Init Scroll Position.            
            m_owner.m_scrollBar.value = 0;
            
            // With no entries there is nothing to animate. The next Update sees the empty list as
            // finished, and the following one pops the state.
            if (m_owner.m_lstItemData.Count == 0)
            {
                return;
            }

            RectTransform rtContents = m_owner.m_contents.GetComponent<RectTransform>();

            float heightMargin = rtContents.rect.height + 32; // Spacing for Item position
            float screenWidth = ScreenInfo.GetInstance().screenWidth;

            // Entries without a control get no animation; GameUpdate attaches a control to them
            // when they come into view.
            for (int i = 0; i < m_owner.m_lstItemData.Count; i++)
            {
                if (m_owner.m_lstItemData[i].m_attachedControl == null)
                {
                    continue;
                }
                LevelListItem item = m_owner.m_lstItemData[i].m_attachedControl;
                // The band test uses the control's current local x plus the content offset.
                float position = item.transform.localPosition.x + m_owner.m_contents.transform.localPosition.x;

                // 맨 우측, 맨 좌측..
                if (position < -128 || position > screenWidth + 128)
                {
                    continue;
                }
                m_lstAniItem.Add(item);

                float fDelayTime = UnityEngine.Random.Range(0.2f, 0.4f);
                int nDir = -1;
                // Indices 0 and 3 of every four start above and 1 and 2 start below, the mirror of
                // the close state, so each item returns from the side it left toward.
                if (i % 4 == 0 || i % 4 == 3)
                {
                    nDir = 1;
                }
                item.m_fAnimationTime = AnimationTime;
                item.m_fDelayTime = fDelayTime;
                item.m_vStartPos = item.transform.localPosition;
                // The start position is offset in y; the end position is where the item stood.
                item.m_vStartPos.y = item.transform.localPosition.y + heightMargin * nDir;
                item.m_vEndPos = item.transform.localPosition;
                // The item is moved to the start right away so it waits out its delay off its slot
                // instead of showing at its final place.
                item.transform.localPosition = item.m_vStartPos;
            }
        }

        /// <summary>
        /// Same timing as the close state. Example: a 0.3 s delay and 0.5 s movement at 0.1 s steps
        /// take 3 frames of delay and 5 of movement, then one frame to mark completion and one more
        /// to pop.
        /// </summary>
        public override void Update(float fDTime)
        {
            if (m_bAnimationCompleted == true)
            {
                m_owner.m_fsm.PopState();
                return;
            }
            m_bAnimationCompleted = true;
            for (int i = 0; i < m_lstAniItem.Count; i++)
            {
                LevelListItem item = m_lstAniItem[i];
                if (item.m_fAnimationTime > 0)
                {
                    m_bAnimationCompleted = false;
                    if (item.m_fDelayTime > 0)
                    {
                        item.m_fDelayTime -= fDTime;
                        continue;
                    }
                    item.m_fAnimationTime -= fDTime;
                    item.m_fAnimationTime = Mathf.Max(0, item.m_fAnimationTime);

                    float fProgress = 1 - (item.m_fAnimationTime / AnimationTime);
                    float fEasedProgress = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseOutQuad, fProgress, 0, 1, 1, AnimationTime, AnimationTime);
                    item.transform.localPosition = item.m_vStartPos + (item.m_vEndPos - item.m_vStartPos) * fEasedProgress;
                }
            }
        }

        public override void HandleMessage(GameMsg msg)
        {
        }

        public override void Exit()
        {
            m_lstAniItem.Clear();
        }
    }
}

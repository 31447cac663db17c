/*
 * Animates the visible list items out of view. Enter picks each attached item whose screen x lies
 * within 128 of the screen edges, gives it a random delay and sets a target y one content height
 * plus 32 above or below its current y. Update eases all of them with EaseOutQuad over 0.5 s. On
 * the Update after every item has finished, the state pops itself, and the state below it reacts
 * in Resume.
 */
using System.Linq;

using UnityEngine;
using System.Collections.Generic;

public partial class LevelList : MonoBehaviour, IMsgAble, IUpdateAble
{
    //GameList 하강효과 
    public class StateClose : IFsmState<LevelList>
    {
        /// <summary>
        /// Movement duration in seconds per item, counted after that item's delay runs out.
        /// </summary>
        const float AnimationTime = 0.5f;
        /// <summary>
        /// Set true at the start of each Update pass and cleared by any item still running. The pop
        /// happens on the following Update, so final positions are shown for one frame first.
        /// </summary>
        bool m_bAnimationCompleted;
        List<LevelListItem> m_lstAniItem = new List<LevelListItem>();
        public override void Enter(GameMsg msg)
        {
            // StopMovement
            m_owner.m_scrollRect.StopMovement();
            m_lstAniItem.Clear();
            m_bAnimationCompleted = false;

            // With no child controls there is nothing to move. The empty list makes the next
            // Update mark the animation complete and the one after that pop the state.
            if (m_owner.m_contents.childCount == 0)
            {
                return;
            }

            // Travel distance is the full content height plus 32.
            float heightMargin = m_owner.m_contents.GetComponent<RectTransform>().rect.height + 32; // Spacing for Item position
            float screenWidth = ScreenInfo.GetInstance().screenWidth;

            for (int i = 0; i < m_owner.m_lstItemData.Count; i++ )
            {
                if (m_owner.m_lstItemData[i].m_attachedControl == null)
                {
                    continue;
                }
                LevelListItem item = m_owner.m_lstItemData[i].m_attachedControl;
                // Items outside the band are left where they are and are not animated.
                float position = item.transform.localPosition.x + m_owner.m_contents.transform.localPosition.x;

                // 맨 우측, 맨 좌측..
                if (position < -128 || position > screenWidth + 128)
                {
                    continue;
                }
                m_lstAniItem.Add(item);

                // A random delay between 0.2 and 0.4 s staggers the items.
                float fDelayTime = UnityEngine.Random.Range(0.2f, 0.4f);
                int nDir = -1;
                // Direction comes from the entry index. Indices 0 and 1 form column 0 and 2 and 3
                // form column 1, so in the first column the top item rises and the bottom falls,
                // and in the next column the top falls and the bottom rises.
                if (i % 4 == 0 || i % 4 == 3)
                {
                    nDir = 1;
                }                
                item.m_fAnimationTime = AnimationTime;
                item.m_fDelayTime = fDelayTime;
                item.m_vStartPos = item.transform.localPosition;
                item.m_vEndPos = item.transform.localPosition;
                // Only y changes; x stays at the current position.
                item.m_vEndPos.y = item.transform.localPosition.y + heightMargin * nDir;
            }
        }        

        /// <summary>
        /// Each item first counts down its delay, then its remaining time, which is clamped at 0.
        /// Example: after 0.25 s of movement, 0.25 s remains, so progress is 1 - 0.25/0.5 = 0.5
        /// before easing.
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
                    {
                        // The eased value scales the start-to-end offset, so an item moves only
                        // along y.
                        item.transform.localPosition = item.m_vStartPos + (item.m_vEndPos - item.m_vStartPos) * fEasedProgress;
                    }
                }
            }
        }

        public override void HandleMessage(GameMsg msg)
        {
        }

        /// <summary>
        /// Empties the list so it holds no controls after the state is left.
        /// </summary>
        public override void Exit()
        {
            m_lstAniItem.Clear();
        }
    }
}

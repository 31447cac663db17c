/*
 * Runs the exit animation that moves every tile of the GameBoard off screen, either as a fall or
 * as an outward scatter, chosen from GameOption when the animator is built. An Fsm owned by this
 * object holds the chosen state, and the caller drives it through GameUpdate and HandleMessage.
 * Both states use the GameCamera to turn screen size into world units and give each tile a start,
 * an end and a delay based on its height. Each tile is then moved along that line with an eased
 * progress value. Once all tiles are done, the state sends GameMsg_BoardAnimationCompleted to
 * FormManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 磁贴退出动画类型
/// </summary>
public class BoardOutAnimator : IUpdateAble, IMsgAble
{
    GameBoard m_gameBoard;
    GameCamera m_gameCamera;

    Fsm<BoardOutAnimator> m_fsm;
    /// <summary>
    /// Both state objects are created with the animator, though only the chosen one is pushed.
    /// </summary>
    IFsmState<BoardOutAnimator> m_stateDropDownAnimation = new DropDownAnimation();
    IFsmState<BoardOutAnimator> m_stateScatterAnimation = new ScatterAnimation();

    public BoardOutAnimator(GameBoard gameBoard, GameCamera gameCamera)
    {
        m_gameBoard = gameBoard;
        m_gameCamera = gameCamera;

        m_fsm = new Fsm<BoardOutAnimator>(this);

        // The animation type is read only once, here in the constructor.
        SetStateByAnimationType(GameOption.GetInstance().boardOutAnimationType);
    }

    /// <summary>
    /// 依照退场动画方式进入状态
    /// </summary>
    /// <param name="animationType"></param>
    void SetStateByAnimationType(BoardOutAnimationType animationType)
    {
        switch (animationType)
        {
            case BoardOutAnimationType.AnimationRandom:
                // Random.Range with int arguments excludes its upper bound, hence the +1 so that
                // AnimationScatter can be drawn; the drawn value then goes back through this
                // switch.
                SetStateByAnimationType((BoardOutAnimationType)UnityEngine.Random.Range((int)BoardOutAnimationType.AnimationDropDown, (int)BoardOutAnimationType.AnimationScatter + 1));
                break;
            case BoardOutAnimationType.AnimationDropDown:
                m_fsm.PushState(m_stateDropDownAnimation);
                break;
            case BoardOutAnimationType.AnimationScatter:
                m_fsm.PushState(m_stateScatterAnimation);
                break;
        }
    }

    /// <summary>
    /// Updates game animation logic.
    /// </summary>
    public void GameUpdate(float fDTime)
    {
        // Must be called every frame for the tiles to move.
        m_fsm.Update(fDTime);
    }

    /// <summary>
    /// 处理消息回调
    /// </summary>
    public void HandleMessage(GameMsg msg)
    {
        m_fsm.HandleMessage(msg);
    }

    /// <summary>
    /// 掉落方向退场动画
    /// </summary>
    public class DropDownAnimation : IFsmState<BoardOutAnimator>
    {
        float m_fViewHeight;
        Vector3 m_vBoardCenter = new Vector3();

        public override void Enter(GameMsg msg)
        {
            m_vBoardCenter = m_owner.m_gameCamera.cameraCenter;
            // Screen height in pixels divided by the camera's y scale gives the visible height in
            // world units.
            m_fViewHeight = ScreenInfo.GetInstance().screenHeight / m_owner.m_gameCamera.cameraScale.y;

            for (int i = 0; i < m_owner.m_gameBoard.m_lstTiles.Count; i++)
            {
                MahjongTile tile = m_owner.m_gameBoard.m_lstTiles[i];
                tile.animationCompleted = false;
                tile.elapsedTime = 0;
                // Tiles with a larger boardPos.h wait longer; e.g. h = 2 waits 0.6 s before
                // moving.
                tile.delayTime = tile.boardPos.h * 0.3f;
                tile.animationTime = 1.2f;

                tile.startPosition = tile.currentPosition;
                // Each tile ends between one and two view heights below its start, keeping x and
                // z, so tiles cover different distances in the same 1.2 s.
                tile.endPosition = new Vector3(tile.startPosition.x, tile.startPosition.y - m_fViewHeight - UnityEngine.Random.Range(0, m_fViewHeight), tile.startPosition.z);
            }
        }

        public override void Update(float fDTime)
        {
            // Stays true only if no tile was still unfinished at the start of this frame.
            bool bAnimationComplete = true;

            for (int i = 0; i < m_owner.m_gameBoard.m_lstTiles.Count; i++)
            {
                MahjongTile tile = m_owner.m_gameBoard.m_lstTiles[i];
                // Each tile's own update runs whether or not the tile is still moving.
                tile.GameUpdate(fDTime);

                if (tile.animationCompleted == false)
                {
                    // The delay is used up first; the frame that ends it does not advance elapsed
                    // time.
                    if (tile.delayTime > 0)
                    {
                        tile.delayTime -= fDTime;
                    }
                    else
                    {
                        tile.elapsedTime += fDTime;
                        if (tile.elapsedTime >= tile.animationTime)		// 如果超过时间,设定为完成
                        {
                            tile.animationCompleted = true;
                            // Snapping to endPosition puts the tile exactly on its target despite
                            // the frame's overshoot.
                            tile.currentPosition = tile.endPosition;
                        }
                        else
                        {
                            float value = tile.elapsedTime / tile.animationTime;
                            value = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseInCubic, value, 0, 1, 1, 0.5f, 0.5f);
                            tile.currentPosition = tile.startPosition + (tile.endPosition - tile.startPosition) * value;
                        }
                    }
                    // This is set even on the frame a tile completes, so the completion message
                    // goes out on the following frame at the earliest.
                    bAnimationComplete = false;
                }
            }

            if (bAnimationComplete)
            {
                // Nothing leaves this state here, so the message is sent again on each later
                // Update while all tiles stay complete; an empty tile list sends it on the first
                // Update.
                FormManager.GetInstance().HandleMessage(GameMsg.Create(MsgID.GameMsg_BoardAnimationCompleted));
            }
        }

        public override void HandleMessage(GameMsg msg)
        {
        }
    }

    /// <summary>
    /// 爆炸方式的退场动画
    /// </summary>
    public class ScatterAnimation : IFsmState<BoardOutAnimator>
    {
        Vector3 m_vBoardCenter = new Vector3();

        public override void Enter(GameMsg msg)
        {
            m_vBoardCenter = m_owner.m_gameCamera.cameraCenter;
            float fWidth = ScreenInfo.GetInstance().screenWidth / m_owner.m_gameCamera.cameraScale.x;
            float fHeight = ScreenInfo.GetInstance().screenHeight / m_owner.m_gameCamera.cameraScale.y;

            for (int i = 0; i < m_owner.m_gameBoard.m_lstTiles.Count; i++)
            {
                MahjongTile tile = m_owner.m_gameBoard.m_lstTiles[i];

                // Tiles left of the camera center fly left; the rest, including any exactly at the
                // center, fly right.
                int nDir = (tile.currentPosition.x < m_vBoardCenter.x) ? -1 : 1;

                tile.animationCompleted = false;
                tile.elapsedTime = 0;
                tile.delayTime = tile.boardPos.h * 0.3f;
                tile.animationTime = 1.2f;

                tile.startPosition = tile.currentPosition;
                // x moves outward by one to two view widths, and y is a random value within one
                // view height centered on the camera's y; e.g. with a view width of 10, a left
                // tile at x = 2 ends between x = -18 and x = -8.
                tile.endPosition = new Vector3(tile.startPosition.x + (fWidth + UnityEngine.Random.Range(0, fWidth)) * nDir, m_vBoardCenter.y + fHeight / 2 - UnityEngine.Random.Range(0, fHeight), tile.startPosition.z);
            }
        }

        /// <summary>
        /// Same timing as DropDownAnimation: the delay, then 1.2 s of eased motion, then a snap to
        /// endPosition.
        /// </summary>
        public override void Update(float fDTime)
        {
            bool bAnimationComplete = true;

            for (int i = 0; i < m_owner.m_gameBoard.m_lstTiles.Count; i++)
            {
                MahjongTile tile = m_owner.m_gameBoard.m_lstTiles[i];
                tile.GameUpdate(fDTime);

                if (tile.animationCompleted == false)
                {
                    if (tile.delayTime > 0)
                    {
                        tile.delayTime -= fDTime;
                    }
                    else
                    {
                        tile.elapsedTime += fDTime;
                        if (tile.elapsedTime >= tile.animationTime)		// 如果超过时间,设定为完成
                        {
                            tile.animationCompleted = true;
                            tile.currentPosition = tile.endPosition;
                        }
                        else
                        {
                            float value = tile.elapsedTime / tile.animationTime;
                            value = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseInCubic, value, 0, 1, 1, 0.5f, 0.5f);
                            tile.currentPosition = tile.startPosition + (tile.endPosition - tile.startPosition) * value;
                        }
                    }
                    bAnimationComplete = false;
                }
            }

            // Sent on each Update once every tile is done, as in DropDownAnimation.
            if (bAnimationComplete)
            {
                FormManager.GetInstance().HandleMessage(GameMsg.Create(MsgID.GameMsg_BoardAnimationCompleted));
            }
        }

        public override void HandleMessage(GameMsg msg)
        {
        }
    }
}

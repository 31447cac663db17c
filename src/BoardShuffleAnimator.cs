/*
 * Plays the shuffle animation that carries every tile of the GameBoard from its current position
 * to its basePosition, in one of three styles chosen from GameOption when the animator is built.
 * An Fsm owned by this object holds the chosen state, and the caller drives it through GameUpdate
 * and HandleMessage. Each state records start and end positions in Enter, then steps through timed
 * phases in Update. Each timed phase clamps its timer to the phase length so its last frame uses
 * full progress, and the timer is reset when the next phase starts. After the final phase, every
 * Update sends GameMsg_BoardAnimationCompleted to FormManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 磁贴洗牌动画类型
/// </summary>
public class BoardShuffleAnimator : IUpdateAble, IMsgAble
{
    GameBoard m_gameBoard;
    GameCamera m_gameCamera;

    Fsm<BoardShuffleAnimator> m_fsm;
    IFsmState<BoardShuffleAnimator> m_stateShrink = new ShrinkAnimation();
    IFsmState<BoardShuffleAnimator> m_stateSpreadCircle = new SpreadCircleAnimation();
    IFsmState<BoardShuffleAnimator> m_stateExchange = new ExchangeAnimation();

    public BoardShuffleAnimator(GameBoard gameBoard, GameCamera gameCamera)
    {
        m_fsm = new Fsm<BoardShuffleAnimator>(this);

        m_gameBoard = gameBoard;
        m_gameCamera = gameCamera;

        SetStateByAnimationType(GameOption.GetInstance().boardShuffleAnimationType);
    }

    /// <summary>
    /// 符合动画类型进入状态
    /// </summary>
    /// <param name="animationType"></param>
    void SetStateByAnimationType(BoardShuffleAnimationType animationType)
    {
        switch (animationType)
        {
            case BoardShuffleAnimationType.AnimationRandom:
                // Random.Range with int arguments excludes its upper bound, so the +1 lets
                // AnimationExchange be drawn among the values from AnimationShrink to
                // AnimationExchange; the result goes back through this switch.
                SetStateByAnimationType((BoardShuffleAnimationType)UnityEngine.Random.Range((int)BoardShuffleAnimationType.AnimationShrink, (int)BoardShuffleAnimationType.AnimationExchange + 1));
                return;
            case BoardShuffleAnimationType.AnimationShrink:
                m_fsm.PushState(m_stateShrink);
                break;
            case BoardShuffleAnimationType.AnimationSpreadCircle:
                m_fsm.PushState(m_stateSpreadCircle);
                break;
            case BoardShuffleAnimationType.AnimationExchange:
                m_fsm.PushState(m_stateExchange);
                break;
        }
    }

    /// <summary>
    /// Updates game animation logic.
    /// </summary>
    public void GameUpdate(float fDTime)
    {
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
    /// 以收缩再散开的方式打乱磁贴
    /// </summary>
    public class ShrinkAnimation : IFsmState<BoardShuffleAnimator>
    {
        /// <summary>
        /// The whole run takes about 0.7 + 0.3 + 0.7 = 1.7 s, plus up to a frame of overshoot per
        /// phase.
        /// </summary>
        const float ShrinkTime = 0.7f;
        const float WaitTime = 0.3f;
        const float SpreadTime = 0.7f;

        /// <summary>
        /// 0 gathers the tiles, 1 waits, 2 spreads them, and 3 or more means finished.
        /// </summary>
        int m_nStep = 0;
        float m_fAnimationTime = 0;

        public override void Enter(GameMsg msg)
        {
            m_nStep = 0;
            m_fAnimationTime = 0;

            Vector3 vBoardCenter = m_owner.m_gameCamera.cameraCenter;
            for (int i = 0; i < m_owner.m_gameBoard.m_lstTiles.Count; i++)
            {
                MahjongTile pTile = m_owner.m_gameBoard.m_lstTiles[i];

                // Every tile targets the camera center, which serves as the board center.
                pTile.endPosition = vBoardCenter;
                pTile.startPosition = pTile.currentPosition;
            }
        }

        public override void Update(float fDTime)
        {
            if (m_nStep == 0)
            {// 卡牌收缩到中心
                m_fAnimationTime += fDTime;

                // Clamping to ShrinkTime gives raw progress 1 on this frame, so the tiles are
                // drawn at the center before the phase changes.
                if (m_fAnimationTime >= ShrinkTime)
                {
                    m_fAnimationTime = ShrinkTime;
                    ++m_nStep;
                }

                float value = m_fAnimationTime / ShrinkTime;
                value = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseInBack, value, 0, 1, 1, 0.5f, 0.5f);

                for (int i = 0; i < m_owner.m_gameBoard.m_lstTiles.Count; i++)
                {
                    MahjongTile pTile = m_owner.m_gameBoard.m_lstTiles[i];
                    pTile.currentPosition = pTile.startPosition + (pTile.endPosition - pTile.startPosition) * value;
                    // Alpha rises with the eased progress, from 0.5 at the start toward full
                    // opacity at the center.
                    pTile.compSpriteRenderer.color = new Vector4(1.0f, 1.0f, 1.0f, 0.5f + 0.5f * value);
                }

                if (m_nStep == 1)
                {
                    // The timer is reset only after the final positions are drawn, so the wait
                    // starts from 0.
                    m_fAnimationTime = 0.0f;
                }
            }
            else if (m_nStep == 1)
            {// 卡牌停留
                m_fAnimationTime += fDTime;

                // Any overshoot past the wait is dropped, not carried into the spread.
                if (m_fAnimationTime >= WaitTime)
                {
                    m_fAnimationTime = 0;
                    ++m_nStep;
                }
            }
            else if (m_nStep == 2)
            {// 散开
                m_fAnimationTime += fDTime;
                if (m_fAnimationTime >= SpreadTime)
                {
                    m_fAnimationTime = SpreadTime;
                    ++m_nStep;
                }

                float value = m_fAnimationTime / SpreadTime;
                value = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseOutBack, value, 0, 1, 1, 0.5f, 0.5f);

                for (int i = 0; i < m_owner.m_gameBoard.m_lstTiles.Count; i++)
                {
                    MahjongTile pTile = m_owner.m_gameBoard.m_lstTiles[i];
                    // The spread starts from endPosition, which still holds the center set in
                    // Enter, and ends at each tile's basePosition.
                    pTile.currentPosition = pTile.endPosition + (pTile.basePosition - pTile.endPosition) * value;
                }
            }
            else
            {
                // Nothing leaves this state here, so the message repeats on every later Update.
                FormManager.GetInstance().HandleMessage(GameMsg.Create(MsgID.GameMsg_BoardAnimationCompleted));
            }
        }

        public override void HandleMessage(GameMsg msg)
        {
        }
    }

    /// <summary>
    ///以旋转的方式打乱磁贴
    /// </summary>
    public class SpreadCircleAnimation : IFsmState<BoardShuffleAnimator>
    {
        /// <summary>
        /// The whole run takes about 0.7 + 0.25 + 0.7 = 1.65 s.
        /// </summary>
        const float SpreadTime = 0.7f;
        const float RotationTime = 0.25f;
        const float ShrinkTime = 0.7f;

        int m_nStep = 0;
        float m_fAnimationTime = 0;
        Vector3 m_vBoardCenter = new Vector3();

        public override void Enter(GameMsg msg)
        {
            m_nStep = 0;
            m_fAnimationTime = 0;

            m_vBoardCenter = m_owner.m_gameCamera.cameraCenter;
            float fWidth = ScreenInfo.GetInstance().screenWidth / m_owner.m_gameCamera.cameraScale.x;
            float fHeight = ScreenInfo.GetInstance().screenHeight / m_owner.m_gameCamera.cameraScale.y;

            // The ring radius scales with the smaller view side; e.g. a 10 by 18 view gives radii
            // from 4 to 6.
            float fSize = Mathf.Min(fWidth, fHeight);
            float fMinRadius = fSize * 0.4f;
            float fMaxRadius = fSize * 0.6f;

            for (int i = 0; i < m_owner.m_gameBoard.m_lstTiles.Count; i++)
            {
                MahjongTile tile = m_owner.m_gameBoard.m_lstTiles[i];

                // 向随机方向散开
                float fLength = UnityEngine.Random.Range(fMinRadius, fMaxRadius);
                tile.direction = new Vector3(0, fLength, 0);
                float fAngle = UnityEngine.Random.Range(0, 360.0f);
                // An upward vector of the chosen length, rotated by a random angle about z, gives
                // a random point on a ring around the center.
                tile.direction = Quaternion.AngleAxis(fAngle, new Vector3(0, 0, 1)) * tile.direction;

                tile.startPosition = tile.currentPosition;
                // The tile's offset from the center is kept in direction so that the rotation
                // phase can turn it.
                tile.endPosition = m_vBoardCenter + tile.direction;

                // Always negative, so every tile turns the same way, at a random rate between 360
                // and 720 that is divided by 20 when applied.
                tile.velocity = -UnityEngine.Random.Range(360.0f, 720.0f);
            }

        }
        public override void Update(float fDTime)
        {
            if (m_nStep == 0)
            {// 卡牌围绕中心散开
                m_fAnimationTime += fDTime;

                if (m_fAnimationTime >= SpreadTime)
                {
                    m_fAnimationTime = SpreadTime;
                    ++m_nStep;
                }

                float value = m_fAnimationTime / SpreadTime;
                value = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseOutCubic, value, 0, 1, 1, 0.5f, 0.5f);

                for (int i = 0; i < m_owner.m_gameBoard.m_lstTiles.Count; i++)
                {
                    MahjongTile tile = m_owner.m_gameBoard.m_lstTiles[i];
                    tile.currentPosition = tile.startPosition + (tile.endPosition - tile.startPosition) * value;
                }

                if (m_nStep == 1)
                {
                    m_fAnimationTime = 0;
                }
            }
            else if (m_nStep == 1)
            {// 卡牌旋转
                m_fAnimationTime += fDTime;

                // The timer is clamped, but rotation uses each frame's fDTime, so the frame that
                // crosses 0.25 s still rotates by its full length.
                if (m_fAnimationTime >= RotationTime)
                {
                    m_fAnimationTime = RotationTime;
                    ++m_nStep;
                }

                for (int i = 0; i < m_owner.m_gameBoard.m_lstTiles.Count; i++)
                {
                    MahjongTile tile = m_owner.m_gameBoard.m_lstTiles[i];
                    // Per frame the offset turns by velocity * fDTime / 20 degrees, which is 18 to
                    // 36 degrees per second, or about 4.5 to 9 degrees over the phase.
                    tile.direction = Quaternion.AngleAxis(tile.velocity * fDTime / 20.0f, new Vector3(0, 0, 1)) * tile.direction;
                    // Position is rebuilt from the rotated offset each frame, so the radius stays
                    // fixed while the tile orbits.
                    tile.currentPosition = m_vBoardCenter + tile.direction;
                }
                if (m_nStep == 2)
                {
                    m_fAnimationTime = 0;

                    for (int i = 0; i < m_owner.m_gameBoard.m_lstTiles.Count; i++)
                    {
                        MahjongTile tile = m_owner.m_gameBoard.m_lstTiles[i];
                        // The final move starts from where rotation left each tile, since the
                        // tiles are no longer at the ring points set in Enter.
                        tile.startPosition = tile.currentPosition;
                        tile.endPosition = tile.basePosition;
                    }
                }
            }
            else if (m_nStep == 2)
            {// 卡牌收缩到位置上
                m_fAnimationTime += fDTime;

                if (m_fAnimationTime >= ShrinkTime)
                {
                    m_fAnimationTime = ShrinkTime;
                    ++m_nStep;
                }

                float value = m_fAnimationTime / ShrinkTime;
                // The eased progress carries each tile from its rotated spot to its basePosition
                // over ShrinkTime.
                value = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseInBack, value, 0, 1, 1, 0.5f, 0.5f);

                for (int i = 0; i < m_owner.m_gameBoard.m_lstTiles.Count; i++)
                {
                    MahjongTile tile = m_owner.m_gameBoard.m_lstTiles[i];
                    tile.currentPosition = tile.startPosition + (tile.endPosition - tile.startPosition) * value;
                }

                if (m_nStep == 3)
                {
                    m_fAnimationTime = 0;
                }
            }
            else
            {
                // Nothing leaves this state here, so the message repeats on every later Update.
                FormManager.GetInstance().HandleMessage(GameMsg.Create(MsgID.GameMsg_BoardAnimationCompleted));
            }
        }

        public override void HandleMessage(GameMsg msg)
        {
        }
    }

    /// <summary>
    /// 以置换的方式打乱磁贴
    /// </summary>
    public class ExchangeAnimation : IFsmState<BoardShuffleAnimator>
    {
        /// <summary>
        /// The whole shuffle is a single 1.5 s phase.
        /// </summary>
        const float AnimationTime = 1.5f;

        int m_nStep = 0;
        float m_fAnimationTime = 0;

        public override void Enter(GameMsg msg)
        {
            m_nStep = 0;
            m_fAnimationTime = 0;

            for (int i = 0; i < m_owner.m_gameBoard.m_lstTiles.Count; i++)
            {
                MahjongTile tile = m_owner.m_gameBoard.m_lstTiles[i];

                tile.startPosition = tile.currentPosition;
                // Each tile travels straight from its current spot to its basePosition, so tile
                // paths can cross.
                tile.endPosition = tile.basePosition;
            }
        }

        public override void Update(float fDTime)
        {
            if (m_nStep == 0)
            {
                m_fAnimationTime += fDTime;
                if (m_fAnimationTime >= AnimationTime)
                {
                    ++m_nStep;
                }
                // Clamping after the phase check means the final frame uses raw progress 1 and
                // places every tile on its basePosition.
                m_fAnimationTime = Mathf.Min(m_fAnimationTime, AnimationTime);

                float value = m_fAnimationTime / AnimationTime;
                value = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseInOutQuad, value, 0, 1, 1, 0.5f, 0.5f);

                for (int i = 0; i < m_owner.m_gameBoard.m_lstTiles.Count; i++)
                {
                    MahjongTile tile = m_owner.m_gameBoard.m_lstTiles[i];

                    tile.currentPosition = tile.startPosition + (tile.endPosition - tile.startPosition) * value;
                    // Alpha rises with the eased progress, so tiles return to full opacity as they
                    // arrive.
                    tile.compSpriteRenderer.color = new Vector4(1.0f, 1.0f, 1.0f, 0.5f + 0.5f * value);
                }
            }
            else
            {
                // Repeats on every Update once the move has finished.
                FormManager.GetInstance().HandleMessage(GameMsg.Create(MsgID.GameMsg_BoardAnimationCompleted));
            }
        }

        public override void HandleMessage(GameMsg msg)
        {

        }
    }
}

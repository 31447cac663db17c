using UnityEngine;

/// <summary>
/// The deal: tiles fall from above the screen onto their places, the reverse of the drop-down exit.
/// </summary>
public class BoardInAnimator : IUpdateAble
{
    GameBoard m_gameBoard;
    GameCamera m_gameCamera;

    Fsm<BoardInAnimator> m_fsm;
    IFsmState<BoardInAnimator> m_stateDropInAnimation = new DropInAnimation();

    public BoardInAnimator(GameBoard gameBoard, GameCamera gameCamera)
    {
        m_gameBoard = gameBoard;
        m_gameCamera = gameCamera;

        m_fsm = new Fsm<BoardInAnimator>(this);
        m_fsm.PushState(m_stateDropInAnimation);
    }

    /// <summary>
    /// Updates game animation logic.
    /// </summary>
    public void GameUpdate(float fDTime)
    {
        m_fsm.Update(fDTime);
    }

    /// <summary>
    /// Tiles fall onto their places, lower layers first.
    /// </summary>
    public class DropInAnimation : IFsmState<BoardInAnimator>
    {
        float m_fViewHeight;

        public override void Enter(GameMsg msg)
        {
            // Screen height in board units, so every tile starts at least one view height above its place.
            m_fViewHeight = ScreenInfo.GetInstance().screenHeight / m_owner.m_gameCamera.cameraScale.y;

            for (int i = 0; i < m_owner.m_gameBoard.m_lstTiles.Count; i++)
            {
                MahjongTile tile = m_owner.m_gameBoard.m_lstTiles[i];
                tile.animationCompleted = false;
                tile.elapsedTime = 0;
                // Staggered by layer, so upper layers land on the lower ones.
                tile.delayTime = tile.boardPos.h * 0.3f;
                tile.animationTime = 1.0f;

                tile.endPosition = tile.basePosition;
                tile.startPosition = new Vector3(tile.endPosition.x, tile.endPosition.y + m_fViewHeight + UnityEngine.Random.Range(0, m_fViewHeight), tile.endPosition.z);
                tile.currentPosition = tile.startPosition;
            }
        }

        public override void Update(float fDTime)
        {
            // The board updates every tile and sets their draw order once they have started.
            m_owner.m_gameBoard.GameUpdate(fDTime);

            bool bAnimationComplete = true;

            for (int i = 0; i < m_owner.m_gameBoard.m_lstTiles.Count; i++)
            {
                MahjongTile tile = m_owner.m_gameBoard.m_lstTiles[i];

                if (tile.animationCompleted == false)
                {
                    if (tile.delayTime > 0)
                    {
                        tile.delayTime -= fDTime;
                    }
                    else
                    {
                        tile.elapsedTime += fDTime;
                        if (tile.elapsedTime >= tile.animationTime)
                        {
                            tile.animationCompleted = true;
                            tile.currentPosition = tile.endPosition;
                        }
                        else
                        {
                            float value = tile.elapsedTime / tile.animationTime;
                            value = EasingFunction.GetInstance().GetPosition(EasingFunction.FunctionType.EaseOutCubic, value, 0, 1, 1);
                            tile.currentPosition = tile.startPosition + (tile.endPosition - tile.startPosition) * value;
                        }
                    }
                    bAnimationComplete = false;
                }
            }

            // As with the exit animations, this is sent on every Update once every tile is in place.
            if (bAnimationComplete)
            {
                FormManager.GetInstance().HandleMessage(GameMsg.Create(MsgID.GameMsg_BoardAnimationCompleted));
            }
        }
    }
}

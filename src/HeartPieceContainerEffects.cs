/*
 * Animates pending heart spirits flying into the heart piece container, one container's worth at a
 * time. fillHeartContainer moves as many pending spirits as fit under the limit into heartSpirits,
 * then builds one DOTween sequence with move, transform and fill steps for each piece. It grants a
 * heart once the limit is reached and calls itself again at the end while spirits remain. The
 * background blocks input until its final fade-out starts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class HeartPieceContainerEffects : ViewComponent
{
    public HeartContainer m_heartContainer;
    public HeartPieceContainer m_heartPieceContainer;
    public CanvasGroup m_background;
    public RectTransform m_heartSpiritLayout;

    private HeartPiece[] pieces;

    public override void initialize()
    {
        base.initialize();

        m_heartPieceContainer.initialize();
        pieces = m_heartSpiritLayout.GetComponentsInChildren<HeartPiece>(true);
        m_heartSpiritLayout.gameObject.SetActive(false);
        fillHeartContainer();
    }

    public void fillHeartContainer()
    {
        PlayerHeartData heartData = m_dataController.playerData.heartData;

        if (heartData.heartSpiritsToBeAdded > 0)
        {
            int piecesToFill = 0;
            int newHeartValue = heartData.heartSpirits + heartData.heartSpiritsToBeAdded;
            // The batch is capped at the room left in the container. If the limit were 10, with 7
            // held and 5 pending, 3 pieces fill now and 2 stay pending for the next pass.
            if (newHeartValue > PlayerHeartData.HEART_PIECE_CONTAINER_LIMIT)
            {
                piecesToFill = PlayerHeartData.HEART_PIECE_CONTAINER_LIMIT - heartData.heartSpirits;
            }
            else
            {
                piecesToFill = heartData.heartSpiritsToBeAdded;
            }
            heartData.heartSpiritsToBeAdded = heartData.heartSpiritsToBeAdded - piecesToFill;

            m_heartSpiritLayout.gameObject.SetActive(true);

            Sequence fillSequence = DOTween.Sequence();
            m_background.blocksRaycasts = true;
            m_background.interactable = true;
            float timeElapsed = 0.5f;
            if (m_background.alpha < 1f)
            {
                fillSequence.Append(m_background.DOFade(1, 1));
            }
            

            // Every piece is reset and hidden first, so nothing from an earlier pass stays
            // visible. Only the first piecesToFill pieces are shown again, so the layout must hold
            // at least that many.
            for (int i = 0; i < pieces.Length; i++)
            {
                pieces[i].initialize();
                pieces[i].setupToMove();
                pieces[i].gameObject.SetActive(false);
            }

            // Within each of the three phases, each piece starts 0.25 seconds after the previous
            // one. The phases begin at 0.5, 1.5 and 2 seconds, so the first piece's steps fall at
            // 0.75, 1.75 and 2.25.
            float offsetElapsed = 0.25f;
            for (int i = 0; i < piecesToFill; i++)
            {
                pieces[i].gameObject.SetActive(true);
                fillSequence.Insert(timeElapsed + (offsetElapsed * (i + 1)), pieces[i].moveIntoPlace());
            }

            timeElapsed += 1;

            for (int i = 0; i < piecesToFill; i++)
            {
                pieces[i].gameObject.SetActive(true);
                fillSequence.Insert(timeElapsed + (offsetElapsed * (i + 1)), pieces[i].transformIntoSpirit());
            }

            timeElapsed += 0.5f;

            HeartPieceFragment[] fragments = m_heartPieceContainer.getEmptyFragments(piecesToFill);
            
            for(int i = 0; i < piecesToFill; i ++)
            {
                pieces[i].gameObject.SetActive(true);
                fillSequence.Insert(timeElapsed + (offsetElapsed * (i + 1)), pieces[i].fillHeartFragment(fragments[i]));
            }

            // The data is updated immediately, before the animation plays.
            heartData.heartSpirits += piecesToFill;

            if (heartData.heartSpirits >= PlayerHeartData.HEART_PIECE_CONTAINER_LIMIT)
            {
                fillSequence.AppendCallback(() => {
                    m_heartPieceContainer.grantHeart(m_heartContainer);
                });
                fillSequence.AppendInterval(1);
            }
            
            if (heartData.heartSpiritsToBeAdded > 0)
            {
                // A callback chains the next batch so it starts only after this sequence,
                // including any heart grant, has finished.
                fillSequence.AppendCallback(fillHeartContainer);
            }
            else
            {
                fillSequence.Append(m_background.DOFade(0, 1).OnStart(() => {
                    m_background.blocksRaycasts = false;
                    m_background.interactable = false;
                }));
            }
        }
    }
}

/*
 * Stages the Ghost King's entrance. enter shows only the real image laughing, with damage and hit
 * boxes off. After two seconds update shakes the screen, shows and fills the boss health bar, and
 * fades in the first two fake ghosts while they slide to x = -1.5 and 1.5. A chain of delayed
 * calls then starts the boss music, marks the intro finished, fades the images and switches to
 * showing ghost positions. m_isRevealed is never reset in enter, so the reveal runs once per
 * instance of this state.
 */
using UnityEngine;
using DG.Tweening;

public class GhostKingIntroState : GhostKingBossState {

    float m_timeUntilFakesRevealed;
    float m_timer;
    bool m_isRevealed;

    public GhostKingIntroState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter() {
        m_ghostKing.updateIntro = true;
        m_timer = 0f;

        m_timeUntilFakesRevealed = 2f;

        for (int i = 0; i < m_ghostKing.ghostImages.Count; i++)
        {
            m_ghostKing.ghostImages[i].damager.active = false;
            m_ghostKing.ghostImages[i].hitBox.active = false;
            if (m_ghostKing.ghostImages[i] != m_ghostKing.realGhost)
            {
                m_ghostKing.ghostImages[i].setImageAlpha(0f);
            }
            else
            {
                m_ghostKing.ghostImages[i].setImageAlpha(1f);
                m_ghostKing.ghostImages[i].animator.Play("laugh");
                DOVirtual.DelayedCall(.3f, delegate ()
                {
                    AudioController.Play("GhostKing-Laugh");
                });
            }
        }
    }

    public override void update(float p_delta) {
        m_timer += p_delta;
        if(m_timer >= m_timeUntilFakesRevealed && !m_isRevealed)
        {
            m_effectsController.ScreenTremble(5, 1f);

            m_isRevealed = true;
            m_ghostKing.gameHud.m_bossHealthView.setInvincibility(false);
            m_ghostKing.gameHud.m_bossHealthView.gameObject.SetActive(true);
            m_ghostKing.gameHud.m_bossHealthView.animateFill();

            // Expects fakeGhosts to hold at least two entries.
            GhostKingImage ghostImage = m_ghostKing.fakeGhosts[0];
            
            ghostImage.animator.Play("laugh");
            ghostImage.animateAlpha(0f, .8f, 1f);
            ghostImage.transform.DOMove(new Vector2(-1.5f, ghostImage.position.y), 1f);
            ghostImage = m_ghostKing.fakeGhosts[1];
            
            ghostImage.animator.Play("laugh");
            ghostImage.animateAlpha(0f, .8f, 1f);
            ghostImage.transform.DOMove(new Vector2(1.5f, ghostImage.position.y), 1f);

            // Delays count from the reveal frame: music at 0.5 s, fade at 2 s and the state change
            // at 2.6 s, which is about 4.6 s after entry.
            DOVirtual.DelayedCall(.5f, m_gameController.currentRoom.playBossMusic);

            DOVirtual.DelayedCall(2f, delegate ()
            {
                m_ghostKing.finishedIntro = true;
                m_ghostKing.updateIntro = false;
                for (int i = 0; i < m_ghostKing.ghostImages.Count; i++)
                {
                    m_ghostKing.ghostImages[i].animateAlpha(0f, .5f);
                }

                DOVirtual.DelayedCall(0.6f, delegate ()
                {
                    m_ghostKing.changeState(GhostKing.State.SHOW_GHOST_POSITIONS);
                });

            });
        }
    }

    /// <summary>
    /// exit resets the alphas: decoys to 0, and the real image to 1 and laughing again.
    /// </summary>
    public override void exit() {
        for (int i = 0; i < m_ghostKing.ghostImages.Count; i++)
        {
            if (m_ghostKing.ghostImages[i] != m_ghostKing.realGhost)
            {
                m_ghostKing.ghostImages[i].setImageAlpha(0f);
            }
            else
            {
                m_ghostKing.ghostImages[i].setImageAlpha(1f);
                m_ghostKing.ghostImages[i].animator.Play("laugh");
            }
        }
    }
}

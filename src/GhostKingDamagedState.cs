/*
 * Pauses the Ghost King for one second after a hit while every image's sprite fades to zero. After
 * that it resumes with the state chosen by the attack state's nextState.
 */
using UnityEngine;
using DG.Tweening;

public class GhostKingDamagedState : GhostKingBossState {

    float m_duration;
    float m_timer;

    public GhostKingDamagedState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter() {
        m_duration = 1f;
        m_timer = m_duration;

        for (int i = 0; i < m_ghostKing.ghostImages.Count; i++)
        {
            GhostKingImage ghostImage = m_ghostKing.ghostImages[i];
            ghostImage.setDamageData(false, false);
            
            ghostImage.spriteRenderer.DOFade(0f, m_duration);
        }

        ApplicationController appCon = Singleton<ApplicationController>.Instance;
        m_effectsController = appCon.getController<EffectsController>();
    }

    public override void update(float p_delta) {
        m_timer -= p_delta;
        if(m_timer <= 0f)
        {
            // Reading nextState may reset the attack counter to 0; after the second attack pass
            // this leads to spawning ghosts.
            m_ghostKing.changeState(((AttackWithGhostsState)m_ghostKing.getState(GhostKing.State.ATTACK_WITH_GHOSTS)).nextState);
        }
    }
}

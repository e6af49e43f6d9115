/*
 * Opens the intro cutscene and polls it each frame; once it reports finished, the view closes and
 * the run starts in GAME_START.
 */
using BlendModes;
using UnityEngine;
public class IntroCutsceneState : CnCState
{
    IntroCutscene m_cutscene;
    public override void enter()
    {
        m_cutscene = m_viewController.open<IntroCutscene>(ViewDefinition.INTRO_CUTSCENE);
    }

    public override void update(float p_delta)
    {
        if (m_cutscene.finished)
        {
            m_viewController.close(ViewDefinition.INTRO_CUTSCENE);
            m_stateController.changeState(StateDefinition.GAME_START);
        }
    }
}

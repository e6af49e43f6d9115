/*
 * Special movement that takes over the character while the state controller reports GAME_CHOICE,
 * playing the IDLE_ALT0 animation during that time.
 */
using UnityEngine;

namespace PlatformerPro 
{
    public class ThinkingMovement : SpecialMovement
    {
        StateController m_stateController;
        
        public override Movement Init(Character character)
        {
            ApplicationController applicationController = Singleton<ApplicationController>.Instance;
            // Fetched from the application controller's own GameObject, so Init must run before
            // WantsSpecialMove reads it.
            m_stateController = applicationController.GetComponent<StateController>();

            return base.Init(character);
        }

        public override bool WantsSpecialMove()
        {
            return m_stateController.currentState == StateDefinition.GAME_CHOICE;
        }

        public override AnimationState AnimationState
        {
            get { return AnimationState.IDLE_ALT0; }
        }
    }
}

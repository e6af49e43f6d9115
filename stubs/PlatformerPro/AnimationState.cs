// Stand-in for PlatformerPro.AnimationState: the states a Character reports for its animations.
namespace PlatformerPro
{
    public enum AnimationState
    {
        IDLE,
        IDLE_ALT0,
        WALK,
        JUMP,
        AIRBORNE,
        FALL,
        SLIDE,
        SLIDE_DIR_CHANGE
    }
}

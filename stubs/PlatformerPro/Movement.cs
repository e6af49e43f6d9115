// Stand-in for PlatformerPro's movements (Movement, SpecialMovement, GroundMovement, GroundMovement_Digital, GroundMovement_Physics, AirMovement_Digital): each sets its Character's velocity from the input.
using UnityEngine;

namespace PlatformerPro
{
    /// <summary>
    /// A way of moving that the Character hands control to for a frame. The base holds the
    /// character still horizontally and reports the character's plain animation state.
    /// </summary>
    public abstract class Movement : MonoBehaviour
    {
        private Character m_character;

        protected Character character
        {
            get
            {
                if (m_character == null) m_character = GetComponentInParent<Character>();
                return m_character;
            }
        }

        /// <summary>Called by the Character once, before it first moves; returns the movement to use.</summary>
        public virtual Movement Init(Character character)
        {
            m_character = character;
            return this;
        }

        public virtual AnimationState AnimationState
        {
            get { return character != null ? character.plainAnimationState() : AnimationState.IDLE; }
        }

        /// <summary>Sets the character's velocity for this frame.</summary>
        internal virtual void DoMove(float deltaTime)
        {
            character.SetVelocityX(0);
        }

        protected float horizontalAxis
        {
            get { return character.Input != null ? character.Input.HorizontalAxis : 0f; }
        }
    }

    /// <summary>A movement that takes control from the others while it wants to.</summary>
    public abstract class SpecialMovement : Movement
    {
        public virtual bool WantsSpecialMove()
        {
            return false;
        }
    }

    /// <summary>A movement used while the character stands on the ground.</summary>
    public abstract class GroundMovement : Movement
    {
        /// <summary>Turns the character to face the given direction (1 right, -1 left) without moving it.</summary>
        public void resetFacingDirection(int direction)
        {
            if (character != null && direction != 0)
            {
                character.LastFacedDirection = direction > 0 ? 1 : -1;
            }
        }
    }

    /// <summary>Walks at a constant speed in the input's direction and stops at once without input.</summary>
    public class GroundMovement_Digital : GroundMovement
    {
        public float speed;

        internal override void DoMove(float deltaTime)
        {
            int direction = character.Input != null ? character.Input.HorizontalAxisDigital : 0;
            character.SetVelocityX(direction * speed);
        }
    }

    /// <summary>
    /// Accelerates toward maxSpeed in the input's direction and slows down gradually, so the
    /// character slides when the input stops or turns.
    /// </summary>
    public class GroundMovement_Physics : GroundMovement
    {
        private const float Acceleration = 10f;

        public float maxSpeed;

        public override AnimationState AnimationState
        {
            get
            {
                float velocity = character.Velocity.x;
                float axis = horizontalAxis;
                if (velocity == 0) return AnimationState.IDLE;
                if (axis == 0) return AnimationState.SLIDE;
                return (axis > 0) == (velocity > 0) ? AnimationState.WALK : AnimationState.SLIDE_DIR_CHANGE;
            }
        }

        internal override void DoMove(float deltaTime)
        {
            float target = Mathf.Clamp(horizontalAxis, -1f, 1f) * maxSpeed;
            character.SetVelocityX(Mathf.MoveTowards(character.Velocity.x, target, Acceleration * deltaTime));
        }
    }

    /// <summary>Moves at airSpeed in the input's direction while in the air; a jump starts at JumpSpeed.</summary>
    public class AirMovement_Digital : Movement
    {
        /// <summary>Upward speed at the start of a jump: with the Character's gravity, a jump 1.6 units high.</summary>
        internal const float JumpSpeed = 8f;

        public float airSpeed;

        internal override void DoMove(float deltaTime)
        {
            int direction = character.Input != null ? character.Input.HorizontalAxisDigital : 0;
            character.SetVelocityX(direction * airSpeed);
        }
    }
}

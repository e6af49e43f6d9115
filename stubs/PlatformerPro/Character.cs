// Stand-in for PlatformerPro.Character: its movements set its velocity from its Input, and it moves its transform by it each frame.
using UnityEngine;

namespace PlatformerPro
{
    /// <summary>
    /// Each frame the first special movement that wants control moves the character; otherwise the
    /// default ground movement does on the ground, and the air movement in the air (a jump press on
    /// the ground starts a jump). Then the transform moves by the velocity. There is no level
    /// geometry: the ground is the height the character last stood at, so a jump lands back on it.
    /// </summary>
    public class Character : MonoBehaviour
    {
        /// <summary>Downward acceleration in the air, in units per second squared.</summary>
        internal const float Gravity = 20f;

        private Movement[] m_movements;
        private int m_defaultGroundMovementIndex = -1;
        private Input m_input;
        private Vector2 m_velocity;
        private bool m_grounded = true;
        private bool m_jumping;
        private float m_groundY;
        private int m_lastFacedDirection = 1;
        private AnimationState m_animationState = AnimationState.IDLE;

        /// <summary>The movements found on this object and its children, each initialised with this character.</summary>
        public Movement[] Movements
        {
            get { init(); return m_movements; }
        }

        /// <summary>Index in Movements of the ground movement used when no special movement wants control.</summary>
        public int DefaultGroundMovementIndex
        {
            get { init(); return m_defaultGroundMovementIndex; }
            set { init(); m_defaultGroundMovementIndex = value; }
        }

        public GroundMovement DefaultGroundMovement
        {
            get
            {
                Movement[] movements = Movements;
                int index = m_defaultGroundMovementIndex;
                return index >= 0 && index < movements.Length ? movements[index] as GroundMovement : null;
            }
        }

        public bool Grounded
        {
            get { return m_grounded; }
        }

        /// <summary>1 for right, -1 for left: the sign of the last horizontal movement.</summary>
        public int LastFacedDirection
        {
            get { return m_lastFacedDirection; }
            internal set { m_lastFacedDirection = value; }
        }

        public AnimationState AnimationState
        {
            get { return m_animationState; }
        }

        internal Input Input
        {
            get
            {
                if (m_input == null) m_input = GetComponentInChildren<Input>();
                return m_input;
            }
        }

        internal Vector2 Velocity
        {
            get { return m_velocity; }
        }

        internal bool Jumping
        {
            get { return m_jumping; }
        }

        public void SetVelocityX(float x)
        {
            m_velocity.x = x;
        }

        void Start()
        {
            init();
        }

        void Update()
        {
            init();
            float deltaTime = Time.deltaTime;

            Movement active = null;
            foreach (Movement movement in m_movements)
            {
                SpecialMovement special = movement as SpecialMovement;
                if (special != null && special.enabled && special.WantsSpecialMove())
                {
                    active = special;
                    break;
                }
            }

            AirMovement_Digital air = null;
            foreach (Movement movement in m_movements)
            {
                air = movement as AirMovement_Digital;
                if (air != null) break;
            }

            if (active == null && m_grounded && air != null && Input != null && Input.JumpButton == ButtonState.DOWN)
            {
                m_velocity.y = AirMovement_Digital.JumpSpeed;
                m_grounded = false;
                m_jumping = true;
            }

            if (active == null)
            {
                active = m_grounded ? DefaultGroundMovement : air;
            }
            if (active != null)
            {
                active.DoMove(deltaTime);
            }
            if (!m_grounded)
            {
                m_velocity.y -= Gravity * deltaTime;
            }

            if (m_velocity.x > 0) m_lastFacedDirection = 1;
            else if (m_velocity.x < 0) m_lastFacedDirection = -1;

            transform.position += (Vector3)(m_velocity * deltaTime);

            Vector3 position = transform.position;
            if (m_grounded)
            {
                m_groundY = position.y;
            }
            else if (m_velocity.y <= 0 && position.y <= m_groundY)
            {
                transform.position = new Vector3(position.x, m_groundY, position.z);
                m_velocity.y = 0;
                m_grounded = true;
                m_jumping = false;
            }

            if (!(active is SpecialMovement))
            {
                active = m_grounded ? DefaultGroundMovement : air;
            }
            m_animationState = active != null ? active.AnimationState : plainAnimationState();
        }

        /// <summary>IDLE or WALK on the ground; in the air JUMP (rising from a jump), AIRBORNE (rising) or FALL.</summary>
        internal AnimationState plainAnimationState()
        {
            if (m_grounded) return m_velocity.x != 0 ? AnimationState.WALK : AnimationState.IDLE;
            if (m_velocity.y > 0) return m_jumping ? AnimationState.JUMP : AnimationState.AIRBORNE;
            return AnimationState.FALL;
        }

        private void init()
        {
            if (m_movements != null) return;
            m_movements = GetComponentsInChildren<Movement>();
            for (int i = 0; i < m_movements.Length; i++)
            {
                m_movements[i] = m_movements[i].Init(this);
            }
            if (DefaultGroundMovement == null)
            {
                m_defaultGroundMovementIndex = System.Array.FindIndex(m_movements, m => m is GroundMovement);
            }
        }
    }
}

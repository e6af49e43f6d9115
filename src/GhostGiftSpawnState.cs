/*
 * Drives the ghost gift's entrance. It appears just off-screen on a random side and on a floor
 * other than the player's, then hops toward the centre of the room in time with its idle
 * animation. Once it arrives it plays a laugh animation three times and then switches itself to
 * the MOVE state. While this runs, the game is held in a special-event state with the gift's
 * hitbox off, and leaving the state undoes both.
 */
using UnityEngine;
using GameDataEditor;

public class GhostGiftSpawnState : GhostGiftState
{
    #region Fields
    /// <summary>
    /// Horizontal distance from the room centre at which the gift spawns, on the left or the right.
    /// </summary>
    public const float OUTSIDE_AREA = 2.5f;
    /// <summary>
    /// The idle animation moves the gift only on frames after this one and before frame 9; this
    /// frame itself triggers the jump sound.
    /// </summary>
    public const int TOTAL_FRAMES_MOVING = 4;
    /// <summary>
    /// The distance from spawn to the centre is split into this many equal hops.
    /// </summary>
    public const int JUMPS_TO_END_POINT = 4;
    public const float FRAME_TIME = 0.06f;
    public const int LAUGH_TIMES = 3;
    private bool m_triggeredLaugh;
    private int m_laughCount;
    private float m_totalDist;
    private float m_jumpDist;
    private float m_speed;
    private Vector2 m_targetEndPoint;
    private bool m_jumped;
    private bool m_landed;    
    #endregion

    #region Constructors
    /// <summary>
    /// Only passes the enemy on to GhostGiftState, which casts it to GhostGift.
    /// </summary>
    public GhostGiftSpawnState(EnemyEntity p_enemy) : base(p_enemy)
    {

    }
    #endregion

    #region Overrides
    public override void enter()
    {
        base.enter();
        // Puts the game into its special-event state; exit sets it back to GAME_UPDATE.
        m_stateController.changeState(StateDefinition.GAME_SPECIAL_EVENT);
        m_gift.hitBox.gameObject.SetActive(false);
        // Runs the animator at its own time scale of 1 while the entrance plays; OnPause and
        // OnUnPause switch this override off and on again.
        m_gift.animator.overrideTimeScale = true;
        m_gift.animator.timeScaleOverride = 1f;
        
        m_gift.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;

        // Picks the side at random: -1 puts the gift at x = -2.5 and 1 at x = 2.5, level with the
        // floor that getFloorSpawn chose.
        m_gift.lastDir = UnityEngine.Random.value < 0.5f ? 1 : -1;
        m_gift.position = new Vector2(OUTSIDE_AREA * m_gift.lastDir, m_gameController.currentRoom.getFloorYPos(getFloorSpawn()));
        m_targetEndPoint = new Vector2(0.0f, m_gift.position.y);

        // With a spawn at x = ±2.5 and the target at x = 0, totalDist is 2.5, each hop is 0.625,
        // and speed is 0.625 / 0.24 ≈ 2.6 units per second. That is about one hop over the four
        // moving frames of 0.06 s each.
        m_totalDist = Vector2.Distance(m_targetEndPoint, m_gift.position);
        m_jumpDist = (m_totalDist / JUMPS_TO_END_POINT);
        m_speed = m_jumpDist / (1 * 4.0f * FRAME_TIME);
        m_triggeredLaugh = false;
        m_laughCount = 0;
        m_gift.animator.Play("idle");        
    }

    public override void update(float p_delta)
    {
        base.update(p_delta);
        if (m_gift.animator.currentAnimationName.Equals("idle"))
        {
            // Moves only on frames 5 to 8, so the gift stays in place while the rest of the idle
            // cycle plays.
            if (m_gift.animator.CurrentFrame > TOTAL_FRAMES_MOVING && m_gift.animator.CurrentFrame < 9)
            {
                m_gift.position = Vector2.MoveTowards(m_gift.position, m_targetEndPoint, m_speed * p_delta);
            }
            // A frame can last several updates, so the m_jumped and m_landed flags make each jump
            // and land sound play once per cycle.
            if (m_gift.animator.CurrentFrame == TOTAL_FRAMES_MOVING && !m_jumped)
            {
                m_jumped = true;
                m_landed = false;
                AudioController.Play("ghost-present-jump");
            }
            if (m_gift.animator.CurrentFrame == 9 && !m_landed)
            {
                m_jumped = false;
                m_landed = true;
                AudioController.Play("ghost-present-land");
            }
            // Snaps to the target once within 0.05 units, so small float errors cannot stop the
            // laugh from starting.
            if(Vector2.Distance(m_gift.position, m_targetEndPoint) <= 0.05f)
            {
                m_gift.position = m_targetEndPoint;
                m_gift.animator.Play("laugh");
            }
        }

        if (m_gift.animator.currentAnimationName.Equals("laugh"))
        {
            // Frame 3 plays a laugh sound and rearms m_triggeredLaugh, so the next time frame 11
            // comes round it counts one more laugh.
            if(m_gift.animator.CurrentFrame == 3)
            {
                m_triggeredLaugh = false;
                AudioController.Play("ghost-present-laugh");
            }
            if (m_gift.animator.CurrentFrame == 8)
            {
                AudioController.Play("ghost-present-laugh");
            }
            // The flag lets each laugh cycle count once, even if frame 11 lasts several updates;
            // after three laughs the gift moves to MOVE.
            if(m_gift.animator.CurrentFrame == 11 && !m_triggeredLaugh)
            {
                m_laughCount++;
                m_triggeredLaugh = true;
                if(m_laughCount >= LAUGH_TIMES)
                {
                    m_gift.changeState(GhostGift.State.MOVE);
                }
            }
        }
    }

    public override void OnPause()
    {
        base.OnPause();
        // Hands timing back to the normal time scale, so the animation can follow the paused game.
        m_gift.animator.overrideTimeScale = false;
    }

    public override void OnUnPause()
    {
        base.OnUnPause();
        m_gift.animator.overrideTimeScale = true;
    }

    public override void exit()
    {
        m_gift.hitBox.gameObject.SetActive(true);
        // Places the gift exactly at the centre, even if the state is left before it arrives.
        m_gift.position = m_targetEndPoint;
        m_stateController.changeState(StateDefinition.GAME_UPDATE);
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Rerolls until the floor differs from the player's. Random.Range with ints excludes the upper
    /// bound, so the Hell room gives floors 0 to 2, the Gooey room gives 1 to 3, and other rooms
    /// give 0 to 3. A player on floor 2 in the Hell room gets floor 0 or 1.
    /// </summary>
    private int getFloorSpawn()
    {
        Player player = m_gameController.player;
        int floor = player.getFloor();
        int newFloor = floor;
        while (newFloor == floor)
        {
            if (m_gameController.gameState.currentRoom.Equals(GDEItemKeys.Room_HellRoom))
            {
                newFloor = UnityEngine.Random.Range(0, 3);
            }
            else if (m_gameController.gameState.currentRoom.Equals(GDEItemKeys.Room_GooeyRoom))
            {
                newFloor = UnityEngine.Random.Range(1, 4);
            }
            else
            {
                newFloor = UnityEngine.Random.Range(0, 4);
            }
        }
        return newFloor;
    }
    #endregion
}

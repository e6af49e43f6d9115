using UnityEngine;

/// <summary>
/// Slime that periodically flips over to the other side of its floor, becoming untouchable while it
/// climbs.
/// </summary>
public class ClimberSlime : Slime {

    /// <summary>
    /// Climbs start after a random wait between these seconds of following.
    /// </summary>
    public const float CLIMB_MIN_TIME = 1f;
    public const float CLIMB_MAX_TIME = 8f;
    public const float FLOOR_HEIGHT = .25f;
    public const float FRAME_DURATION = 0.06f;
    /// <summary>
    /// Frame counts times frame duration set the move speed so motion lines up with the animation:
    /// 10 frames is 0.6 seconds.
    /// </summary>
    public const float FRAMES_TO_MIDPOINT = 10f;
    public const float FRAMES_TO_END_POINT = 8f;
    protected bool m_climbing;
    protected float m_climbDelay;
    protected float m_climbTimer;
    protected float m_climbSpeed;
    protected Vector2 m_climbToPoint;
    
    public ClimberSlime() {
    }

    // Initializes the starting values for logic flow
	public override void initialize() {
		base.initialize();
        this.m_climbing = false;
        this.resetClimbTimer();
    }

	/// Starts the climbing. First up, then down
    private void startClimb()  {
        this.m_climbing = true;
        // Do Animation
        this.m_animator.Play("climb-over");
        // When climbing, the slime is not attackable
        Utils.setActive(this.m_damager, false);
        Utils.setActive(this.m_hitBox, false);
        // Calculate Speed using CLimb Time and distance
        this.m_climbToPoint = new Vector2(this.position.x, this.position.y - (.5f * FLOOR_HEIGHT * this.scaleY));
        // Distance 0.125 over 0.6 seconds gives a speed of about 0.21 units per second.
        this.m_climbSpeed = Vector2.Distance(this.position, m_climbToPoint) / (FRAMES_TO_MIDPOINT * FRAME_DURATION);

        this.resetClimbTimer();

    }

	/// Sets the timer back to zero and randomizes the climb delay for next climbing time
    private void resetClimbTimer() {
        this.m_climbDelay = Random.Range(CLIMB_MIN_TIME, CLIMB_MAX_TIME);
        this.m_climbTimer = 0f;
    }

	/// Update for the behind the scenes logic
	public override void update(float p_deltaTime) {
		if(m_active) { 

            if (this.m_climbing) { 
                this.updateClimbing(p_deltaTime); 
            } else {
                this.updateFollow(p_deltaTime);
            }
		}
	}

	/// Updates the climbing of the slime
    protected void updateClimbing(float p_deltaTime) {
        // Handle the climbing state (up or down)
        this.position = Vector2.MoveTowards(this.position, this.m_climbToPoint, this.m_climbSpeed * p_deltaTime);

        // When the slime reaches the end point
        if (Vector2.Distance(this.position, this.m_climbToPoint) < .01f) { 
            // Arriving while the animation is on frame 11 or earlier means only the first leg is
            // done, so a second leg starts.
            if (this.m_animator.CurrentFrame <= 11) { 
                this.m_climbToPoint = new Vector2(this.position.x, this.position.y - (.5f * FLOOR_HEIGHT * this.scaleY));
                this.m_climbSpeed = Vector2.Distance(this.position, m_climbToPoint) / (FRAMES_TO_END_POINT * FRAME_DURATION);
                // Flipping the vertical scale makes the next leg head the other way and leaves the
                // slime upside down.
                this.scaleY = -scaleY;
            } else { 
                // Reaching the point after frame 11 ends the climb and restores damage and hit
                // box.
                this.m_climbing = false;
                Utils.setActive(this.m_damager, true);
                Utils.setActive(this.m_hitBox, true);
                this.m_animator.Play("idle");
            }
        }
    }

	/// <summary>
	/// Climbers never fall between floors.
	/// </summary>
	public override void fallToNextFloor() {
        // Empty
    }

	protected override void updateFollow(float p_deltaTime) {
		base.updateFollow(p_deltaTime);
        // No climb countdown while still spawning.
        if(!this.m_isSpawning) {
            // Handle the climbing state (up or down)
            this.m_climbTimer += p_deltaTime;
            if(this.m_climbTimer >= m_climbDelay) {
                this.startClimb();
            }
        }
	}
}

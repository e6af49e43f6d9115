using UnityEngine;

/// <summary>
/// Enemy that bobs in place and drifts toward the player or a random room point.
/// </summary>
public class Ghost : EnemyEntity {

    [Header("Bobble")]
	[SerializeField]
	private float m_bobbleHeight = 1f;
	[SerializeField]
	private float m_bobbleSpeed = 1f;

	[Header("Follow")]
    [SerializeField]
    private float m_followSpeed = 2f;
	[SerializeField]
	private float m_followYReduction = .5f;
    [SerializeField]
    private float m_secondsToUpdateFollowPoint = 2f;
    [SerializeField]
    private float m_chaseRadius = 2f;

	// Simple indicator to tell the ghost to stay in place
	public bool m_stayInPlace;
	
	// Tracks the last direction to run appropriate turn animation
    private Vector2 m_lastDirection;
	// Whether or not the ghost is turning
	private bool m_turning;
	// Whether the ghost is still spawning or not
	private bool m_spawing;

	// The original spawn positon of the ghost (used for bobbling around)
	private Vector2 origin;
	
    // The target follow point of the ghost
    private Vector2 m_targetFollowPoint;
    // The time since the ghost updated the follow point
	private float m_timeSinceLastUpdatedFollowPoint;

    /// Creates a new Ghost object
    public Ghost() { }

	/// Initializes the ghost
	public override void initialize() {
		base.initialize();
		origin = m_renderer.transform.localPosition;
		// Starting the timer full forces a fresh follow point on the first update.
		m_timeSinceLastUpdatedFollowPoint = m_secondsToUpdateFollowPoint;
		m_turning = false;
		m_spawing = true;
		m_stayInPlace = false;
		m_lastDirection = Vector2.right;
		// Harmless until the spawn animation ends, and stays harmless when told to stay in place.
		m_damager.active = false;

		m_animator.PlayWithCallBack("spawn", () => {
			if(!m_stayInPlace) {
				m_damager.active = true;
			}
			m_spawing = false;
			m_animator.Play("idle");
		});
	}

	/// Updates the ghost logic
	public override void update(float p_deltaTime) {
		if(m_active && !m_spawing) {
			// Handle the bobbling (sinsoidal movement)
			updateBobble(p_deltaTime);

			// Handle movement to towards a target location
			if(!m_stayInPlace) {
				updateFollow(p_deltaTime);
			}
		}
	}

	/// Updates the ghost's bobbling behavior
    private void updateBobble(float p_deltaTime) {
		// Uses the game's elapsed time, so the offset advances as a wave independent of frame
		// length and holds still while the game is paused.
		float y = origin.y + m_bobbleHeight * Mathf.Sin(m_bobbleSpeed * GameTime.time);
		m_renderer.transform.localPosition = new Vector2(0, y);
    }

	/// Updates the ghost's follow behavior
    private void updateFollow(float p_deltaTime) {
		// Reset position to where it was in relation to molli (since there is sine wave on whole body
        // Moves ghost towards molli's position if greater than radius
			// (molli's position if radius is greater than certain amount)
				// Update every few seconds to different point in molli's position 
					// (just makes it so ghosts don't start going somewhere else while chasing molli)
		float distanceFromMolli = 1000;
		if(m_player != null) {
			distanceFromMolli = Vector2.Distance(m_player.position, this.position);
			// Stopping when almost on the player avoids dividing by a near-zero length below.
			if(distanceFromMolli < 0.001f) {
				return;
			}
		}

		m_timeSinceLastUpdatedFollowPoint += p_deltaTime;
		if(m_timeSinceLastUpdatedFollowPoint >= m_secondsToUpdateFollowPoint) {
			updateFollowPoint();
		} else if(Vector2.Distance(m_targetFollowPoint, transform.position) <= 0.01f) {
            updateFollowPoint();
        }

		Vector2 distance = m_targetFollowPoint - position;
		float length = distance.magnitude;
		Vector2 direction = distance / length;
		
		// Facing is reversed against travel: moving right gives left, matching a sprite drawn
		// facing left.
		Vector2 currentDirection = direction.x > 0 ? Vector2.left : Vector2.right;
        // Reflect the sprite when turning
        if (currentDirection != m_lastDirection) {
			m_turning = true;
			// Trigger turning animation
            m_animator.PlayWithCallBack("change-direction", () => {
				m_turning = false;
				// In the case that the turned animation don't play
				m_animator.Play("idle");
			});
        } 
		
		if(!m_turning && !m_animator.currentAnimationName.Equals("idle")) {
			m_animator.Play("idle");
		} else if(!m_turning) {
            // Mirrors the sprite only when not turning and already idle.
            this.scaleX = currentDirection.x;
        }

		// Ghosts should lessen their vertical movement, so they don't seem too crazy
		direction.y = direction.y * m_followYReduction;
		transform.Translate(direction * m_followSpeed * p_deltaTime);
		m_lastDirection = currentDirection;
    }	

	/// Updates the position that the ghost should follow molli to
    private void updateFollowPoint() {
		Player molli = m_player;
        float distanceToMolli = 1000;
        if (molli != null) {
            m_targetFollowPoint = molli.position;
            distanceToMolli = Vector2.Distance(m_targetFollowPoint, this.position);
        }
        // Beyond the chase radius, or with no player, it wanders to a random room point instead.
        if (distanceToMolli > m_chaseRadius) {
            m_targetFollowPoint = m_gameController.currentRoom.getRandomPoint();
        }
        m_timeSinceLastUpdatedFollowPoint = 0;
    }
}

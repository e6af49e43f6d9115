/*
 * State machine pieces for a Reaper familiar. It spawns and then follows the player, teleporting
 * between floors. As soon as the room has enemies it switches to DESPAWN_WAIT, which hides it and
 * after a timer hands over to SPAWN_ATTACK. There it appears at a wall, fires one bullet and
 * returns to waiting. With no enemies, the waiting and attacking states despawn it, and
 * ReaperDespawnState removes it and its bullet. Animation callbacks check the current state first,
 * because they can fire after the state has changed.
 */
using UnityEngine;

public class ReaperState : FamiliarState
{
	public Reaper m_reaper;

	public ReaperState (Familiar p_familiar) : base(p_familiar)
	{
		// as yields null when the familiar is not a Reaper, and every state dereferences m_reaper.
		m_reaper = p_familiar as Reaper;
	}
}

public class ReaperSpawnState : ReaperState
{
	public ReaperSpawnState (Familiar p_familiar) : base(p_familiar)
	{

	}

	public override void enter ()
	{
		AudioController.Play("GhostKing-Reappear");
		m_reaper.animator.PlayWithCallBack ("spawn", () => OnSpawn());
	}

	private void OnSpawn()
	{
		// Ignored if the spawn clip ends after the state has already moved on.
		if (!m_reaper.currentState.Equals(Reaper.State.SPAWN))
		{
			return;
		}

		m_reaper.animator.Play ("idle");
		m_reaper.changeState (Reaper.State.FOLLOW_MOLLI);
	}
}

public class ReaperFollowMolliState : ReaperState
{
	public const float FOLLOW_SPEED = 3f;

	public ReaperFollowMolliState (Familiar p_familiar) : base(p_familiar)
	{

	}

	private bool m_isGoingToNextFloor;

	private bool m_isTeleportingOut;
	private bool m_isTeleportingIn;

	private bool m_isTurning;

	public override void enter ()
	{
		m_isGoingToNextFloor = false;
		m_isTeleportingOut = false;
		m_isTeleportingIn = false;
		m_isTurning = false;
	}

	public override void update (float p_delta)
	{
		if (!m_reaper.currentState.Equals (Reaper.State.FOLLOW_MOLLI))
		{
			return;
		}

		if (m_reaper.roomHasEnemies ())
		{
			m_reaper.changeState (Reaper.State.DESPAWN_WAIT);
			return;
		}

		// While turning, update stops here, so the turn clip started below plays only once per
		// turn.
		if (m_isTurning)
		{
			return;
		}

        if (!m_isGoingToNextFloor)
        {
            // A floor mismatch starts a teleport: the despawn clip plays, its callback moves the
            // reaper beside the player, and a later update plays the spawn clip.
            if (m_reaper.getFloor() != m_gameController.player.getFloor())
            {
                m_isGoingToNextFloor = true;
                m_isTeleportingOut = true;
                return;
            }
            else
            {
				Vector2 moveTo = m_reaper.getPlayerOffsetPoint();

                // Within 0.01 of the point, nothing happens.
                if (Vector2.Distance(moveTo, m_reaper.position) < 0.01f)
                {
                    return;
                }

				// The reaper walks only toward the side it faces; a target behind it starts a
				// turn, and OnTurnFinished flips scaleX. Only x changes, so the point's height
				// plays no part.
				if (m_reaper.scaleX > 0f)
				{
					if (m_reaper.position.x > moveTo.x)
					{
						m_isTurning = true;
					}
					else
					{
						m_reaper.position = Vector2.MoveTowards(m_reaper.position, new Vector2(moveTo.x, m_reaper.position.y), FOLLOW_SPEED * p_delta);
					}
				}
				else
				{
					if (m_reaper.position.x < moveTo.x)
					{
						m_isTurning = true;
					}
					else
					{
						m_reaper.position = Vector2.MoveTowards(m_reaper.position, new Vector2(moveTo.x, m_reaper.position.y), FOLLOW_SPEED * p_delta);
					}
				}
            }
        }
        else
        {
            // Each flag is cleared as its clip starts, so the clip is not restarted on every
            // update.
            if (m_isTeleportingOut)
            {
                m_reaper.animator.PlayWithCallBack("despawn", () => OnTeleportOut());
                m_isTeleportingOut = false;
            }

            if (m_isTeleportingIn)
            {
                m_reaper.animator.PlayWithCallBack("spawn", () => OnTeleportIn());
                m_isTeleportingIn = false;
            }
        }

		if (m_isTurning)
		{
			m_reaper.animator.PlayWithCallBack("turn", () => OnTurnFinished());
		}
	}

    private void OnTeleportOut()
    {
        m_reaper.position = m_reaper.getPlayerOffsetPoint();
        m_isTeleportingIn = true;
    }

    private void OnTeleportIn()
    {
        m_reaper.animator.Play("idle");
        m_isGoingToNextFloor = false;
    }

    private void OnTurnFinished()
    {
        m_isTurning = false;
        m_reaper.scaleX = -m_reaper.scaleX;
        m_reaper.animator.Play("idle");
    }
}

public class ReaperSpawnAttackState : ReaperState
{
	public const float ATTACK_SPEED = 5f;
	public const float WALL_OFFSET_X = 3.5f * .5f;

	public int m_attackFloor;
	public int m_attackSide;
	public bool m_shotBullet;

	public ReaperSpawnAttackState (Familiar p_familiar) : base(p_familiar)
	{
		// Randomised once; enter negates it each time, so successive attacks alternate walls.
		m_attackSide = Random.Range (0, 2) > 0 ? 1 : -1;
	}

	public override void enter ()
	{
		m_shotBullet = false;
		// Picks any floor 0 to 3 other than the previous one; the first call excludes 0, the
		// field's default.
		m_attackFloor = getRandFloor (m_attackFloor);
		m_attackSide = -m_attackSide;
		// With side 1 the reaper appears at x 1.75 with scale -1 and fires toward (-1, 0).
		m_reaper.position = new Vector2 (WALL_OFFSET_X * m_attackSide, m_gameController.currentRoom.getFloorYPos (m_attackFloor));
		m_reaper.scaleX = -m_attackSide;
		AudioController.Play("GhostKing-Reappear");
		m_reaper.animator.PlayWithCallBack ("spawn", () => OnSpawn());
	}

	public void OnSpawn ()
	{
		if (!m_reaper.currentState.Equals(Reaper.State.SPAWN_ATTACK))
		{
			return;
		}

		if (m_reaper.roomHasEnemies ())
		{
			m_reaper.animator.PlayWithOnKeyFrameEvent ("attack", OnAttackUpdate);
		}
		else
		{
			m_reaper.despawn ();
		}
	}

	public void OnAttackUpdate(int frame)
	{
		if (!m_reaper.currentState.Equals(Reaper.State.SPAWN_ATTACK))
		{
			return;
		}

		// The damager's GameObject is enabled at frame 8 and disabled at frame 11.
		if (frame == 8)
		{
			m_reaper.damager.gameObject.SetActive(true);
		}

		if (frame == 9)
		{
			AudioController.Play("PhantomKing-AttackVoice");
			m_reaper.currBullet = m_gameController.currentRoom.spawnEntity<Bullet> (m_reaper.m_bulletPrefab, true);
			m_reaper.currBullet.position = m_reaper.m_attackSpawnPoint.position;
			m_reaper.currBullet.shootDefault (ATTACK_SPEED, new Vector2 (-m_attackSide, 0f), false, false);
			m_shotBullet = true;
		}

		// Frame 10 fires only if frame 9 did not, so each attack shoots one bullet.
		if (frame == 10 && !m_shotBullet)
		{
			AudioController.Play("PhantomKing-AttackVoice");
			m_reaper.currBullet = m_gameController.currentRoom.spawnEntity<Bullet> (m_reaper.m_bulletPrefab, true);
			m_reaper.currBullet.position = m_reaper.m_attackSpawnPoint.position;
			m_reaper.currBullet.shootDefault (ATTACK_SPEED, new Vector2 (-m_attackSide, 0f), false, false);
			m_shotBullet = true;
		}

		if (frame == 11)
		{
			m_reaper.damager.gameObject.SetActive (false);
		}

		if (frame == 14)
		{
			// When the idle clip after frame 14 ends, the reaper goes back to waiting before the
			// next attack.
			m_reaper.animator.PlayWithCallBack ("idle", () => OnIdleFinished());
		}
	}

	public void OnIdleFinished()
	{
		if (m_reaper.currentState.Equals (Reaper.State.SPAWN_ATTACK))
		{
			m_reaper.changeState (Reaper.State.DESPAWN_WAIT);
		}
	}

	private int getRandFloor(int p_exclude)
	{
		int rand = p_exclude;
		// Random.Range with ints excludes the upper bound, so the loop draws from 0 to 3 until it
		// differs from p_exclude.
		while (rand == p_exclude)
		{
			rand = Random.Range (0, 4);
		}
		return rand;
	}
}

public class ReaperDespawnWaitState : ReaperState
{
	public const float WAIT_TIME = 2f;

	private float m_waitTimer;

	public ReaperDespawnWaitState (Familiar p_familiar) : base(p_familiar)
	{

	}

	public override void enter ()
	{
		m_waitTimer = WAIT_TIME;
		
		// With enemies present the reaper hides and waits; without them it leaves for good.
		if (m_reaper.roomHasEnemies ())
		{
			AudioController.Play("GhostKing-Disappear");
			m_reaper.animator.PlayWithCallBack ("despawn", () => OnDespawn());
		}
		else
		{
			m_reaper.despawn ();
		}
	}

	public override void update (float p_delta)
	{
		if (!m_reaper.currentState.Equals(Reaper.State.DESPAWN_WAIT))
		{
			return;
		}

		m_waitTimer -= p_delta;

		if (m_waitTimer <= 0f)
		{
			m_reaper.changeState (Reaper.State.SPAWN_ATTACK);
		}
	}

	private void OnDespawn()
	{
		if (!m_reaper.currentState.Equals(Reaper.State.DESPAWN_WAIT))
		{
			return;
		}

		// Restarting the timer makes the two-second wait count from the end of the despawn clip;
		// the reaper is then parked at (100, 100).
		m_waitTimer = WAIT_TIME;
		m_reaper.position = new Vector2 (100f, 100f);
	}
}

public class ReaperDespawnState : ReaperState
{
	public ReaperDespawnState (Familiar p_familiar) : base(p_familiar)
	{

	}

	public override void enter ()
	{
		AudioController.Play("GhostKing-Disappear");
		m_reaper.animator.PlayWithCallBack ("despawn", () => OnDespawn());

		// The bullet is destroyed at once, while the reaper itself goes when the despawn clip
		// ends.
		if (m_reaper.currBullet)
		{
			m_reaper.currBullet.destroy();
		}
	}

	private void OnDespawn()
	{
		m_reaper.destroy();
	}
}

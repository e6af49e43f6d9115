/*
 * Moves Olly to a random cower spot on another floor. enter builds a list of waypoints that
 * zigzags between the two sides one floor at a time. update walks that list, jumping up or falling
 * down between floors with matching clips, and switches to COWER at the last waypoint.
 * setupNextNode advances the waypoint and picks walk, jump or fall for the next leg; it is called
 * from the walking branch each frame and from the landing callbacks. While running, the damager is
 * armed on specific frames, and a set m_despawn leaves for DESPAWN on the next running frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class OllyMoveToCowerPositionState : OllyState
{
    public const float MIN_DISTANCE = 0.01f;

    public const float JUMP_OFFSET = 1f;

    public const float FALL_OFFSET = .75f;

    public const float MIN_SIDE = 1.4f;

    public const float MAX_SIDE = 1.8f;

    /// <summary>
    /// Checked only while the run clip plays, so a despawn request waits until Olly is running
    /// again.
    /// </summary>
    public bool m_despawn;

    private int m_currentNode;

    private List<Vector2> m_path;

    /// <summary>
    /// True for a leg that climbs a floor; m_isJumping becomes true once Olly stands at
    /// m_jumpStartPoint and the jump itself begins.
    /// </summary>
    private bool m_jumpingToNextNode;

    private bool m_isJumping;

    private Vector2 m_jumpStartPoint;

    /// <summary>
    /// True for a leg that drops a floor; m_isFalling becomes true once Olly reaches
    /// m_fallStartPoint.
    /// </summary>
    private bool m_fallingToNextNode;

    private bool m_isFalling;

    private Vector2 m_fallStartPoint;

    /// <summary>
    /// Point Olly faces: a jump or fall start point while approaching it, then the node itself.
    /// </summary>
    private Vector2 m_currentMoveToPoint;

    public OllyMoveToCowerPositionState(Familiar p_familiar) : base(p_familiar)
    {
    }

	public override void enter()
    {
		base.enter();

		m_despawn = false;

		//set random spot to go to
		int current = m_olly.getFloor();
		// Three floors in the hell room, four elsewhere; the loop redraws until it picks a floor
		// other than Olly's.
		int floors = m_gameController.gameState.currentRoom.Equals(GameDataEditor.GDEItemKeys.Room_HellRoom) ? 3 : 4;
		while (current == m_olly.getFloor())
		{
			current = UnityEngine.Random.Range(0, floors);
		}

		float side =  UnityEngine.Random.Range(0, 2) == 0 ? 1.5f : -1.5f;
		Vector2 cowerPosition = new Vector2(side, m_gameController.currentRoom.getFloorYPos(current));

		//build path to follow to the position
		m_path = new List<Vector2>();

		// The first node stays on Olly's floor but on the far side, 1.4 to 1.8 units from x = 0.
		Vector2 nodePosition = new Vector2(m_olly.position.x < 0f ? UnityEngine.Random.Range(MIN_SIDE, MAX_SIDE) : UnityEngine.Random.Range(-MAX_SIDE, -MIN_SIDE), m_olly.position.y);
		m_path.Add(nodePosition);
		bool pathCreationFinished = false;
		// Each pass adds one node a floor closer to the target and crosses sides each time. From x
		// = -0.5 on floor 0 with target floor 2, and if getCurrentFloor maps each floor's y back
		// to that floor, the nodes are about (1.6, floor 0), (-1.5, floor 1), (1.7, floor 2) and
		// then the cower position.
		while (!pathCreationFinished)
		{
			int floor = m_gameController.currentRoom.getCurrentFloor(nodePosition.y);

			if (floor == current)
			{
				nodePosition = cowerPosition;

				m_path.Add(nodePosition);
				pathCreationFinished = true;
				break;
			}

			float nextDestY = floor > current ? m_gameController.currentRoom.getFloorYPos(floor - 1) : m_gameController.currentRoom.getFloorYPos(floor + 1);
			nodePosition.y = nextDestY;
			nodePosition.x = nodePosition.x < 0 ? 
			UnityEngine.Random.Range(MIN_SIDE, MAX_SIDE) : 
			UnityEngine.Random.Range(-MAX_SIDE, -MIN_SIDE);
			
			m_path.Add(nodePosition);

			//safe guard
			if (m_path.Count > 10)
			{
				pathCreationFinished = true;
			}
		}

		m_jumpingToNextNode = false;
		m_fallingToNextNode = false;
        m_isFalling = false;
        m_isJumping = false;
		// Node 0 shares Olly's floor, so the first leg is always a plain walk.
		m_currentNode = 0;
        m_currentMoveToPoint = m_path[m_currentNode];


		m_olly.animator.Play("idle");
	}

	public override void update(float p_delta)
	{
		base.update(p_delta);

        // Draws the path in red in the Scene view every frame.
        for (int i = 0; i < m_path.Count; i++)
        {
            if (i < m_path.Count - 1)
            {
                Debug.DrawLine(m_path[i], m_path[i + 1], Color.red);
            }
        }

        // Run plays whenever Olly walks between nodes; jumps and falls manage their own clips.
        if (!m_jumpingToNextNode && !m_fallingToNextNode && !m_olly.animator.currentAnimationName.Equals("run"))
        {
            m_olly.animator.Play("run");
        }

        if (m_olly.animator.currentAnimationName.Equals("run"))
        {
            if (m_despawn)
            {
                m_olly.changeState(OllyFamiliar.State.DESPAWN);
                return;
            }

            // While running, the damager is on for frames below 10 and for frames 11, 26 and 28,
            // and off for every other frame.
            if (m_olly.animator.CurrentFrame < 10 && !m_olly.damager.isActive())
            {
                m_olly.damager.setActive(true);
            }
            else if (m_olly.animator.CurrentFrame == 11 && !m_olly.damager.isActive())
            {
                m_olly.damager.setActive(true);
            }
            else if (m_olly.animator.CurrentFrame == 26 && !m_olly.damager.isActive())
            {
                m_olly.damager.setActive(true);
            }
            else if (m_olly.animator.CurrentFrame == 28 && !m_olly.damager.isActive())
            {
                m_olly.damager.setActive(true);
            }
            else if (m_olly.damager.isActive() && m_olly.animator.CurrentFrame >= 10 && m_olly.animator.CurrentFrame != 11 && m_olly.animator.CurrentFrame != 26 && m_olly.animator.CurrentFrame != 28)
            {
                m_olly.damager.setActive(false);
            }
        }

        // Scale -1 when the target point lies to the left of Olly.
        m_olly.scaleX = m_olly.position.x > m_currentMoveToPoint.x ? -1 : 1;

        if (m_jumpingToNextNode)
		{
            // Nothing moves during the land clip; its callback resumes the run and advances the
            // node.
            if (m_olly.animator.currentAnimationName.Equals("land"))
            {
                return;
            }

            // Olly first walks to the start point at running speed, then starts the jump clip
            // once, and moves toward the node only after the clip passes frame 3.
            if (!m_isJumping)
            {
                m_olly.position = Vector2.MoveTowards(m_olly.position, m_jumpStartPoint, m_olly.m_speed * p_delta);

                if (Vector2.Distance(m_olly.position, m_jumpStartPoint) < MIN_DISTANCE)
                {
                    m_olly.position = m_jumpStartPoint;
                    m_currentMoveToPoint = m_path[m_currentNode];
                    m_isJumping = true;
                }
            }
            else if (!m_olly.animator.currentAnimationName.Equals("jump"))
            {
                AudioController.Play("Jump");
                m_olly.animator.Play("jump");
            }
            else if (m_olly.animator.CurrentFrame > 3)
            {
                m_olly.position = Vector2.MoveTowards(m_olly.position, m_path[m_currentNode], m_olly.m_jumpSpeed * Time.deltaTime);

                if (Vector2.Distance(m_olly.position, m_path[m_currentNode]) < MIN_DISTANCE)
                {
                    m_olly.position = m_path[m_currentNode];

                    AudioController.Play("Land");
                    m_olly.animator.PlayWithCallBack("land", () => {
                        // Skips the advance if another clip replaced land before it finished.
                        if (m_olly.animator.currentAnimationName.Equals("land"))
                        {
                            m_olly.animator.Play("run");
                            setupNextNode();
                        }
                    });
                }
            }
		}
		else if (m_fallingToNextNode)
		{
            if (m_olly.animator.currentAnimationName.Equals("land"))
            {
                return;
            }

            // Falls mirror jumps without the sound or frame delay: walk to the edge point, start
            // the fall clip, then drop at m_fallSpeed.
            if (!m_isFalling)
            {
                m_olly.position = Vector2.MoveTowards(m_olly.position, m_fallStartPoint, m_olly.m_speed * p_delta);

                if (Vector2.Distance(m_olly.position, m_fallStartPoint) < MIN_DISTANCE)
                {
                    m_olly.position = m_fallStartPoint;
                    m_currentMoveToPoint = m_path[m_currentNode];
                    m_isFalling = true;
                }
            }
            else if (!m_olly.animator.currentAnimationName.Equals("fall"))
            {
                m_olly.animator.Play("fall");
            }
            else
            {
                m_olly.position = Vector2.MoveTowards(m_olly.position, m_path[m_currentNode], m_olly.m_fallSpeed * Time.deltaTime);

                if (Vector2.Distance(m_olly.position, m_path[m_currentNode]) < MIN_DISTANCE)
                {
                    m_olly.position = m_path[m_currentNode];

                    AudioController.Play("Land");
                    m_olly.animator.PlayWithCallBack("land", () => {
                       if (m_olly.animator.currentAnimationName.Equals("land"))
                        {
                            m_olly.animator.Play("run");
                            setupNextNode();
                        }
                    });
                }
            }
		}
		else
		{
			// On a walking leg, setupNextNode does nothing until Olly is within MIN_DISTANCE of
			// the node.
			m_olly.position = Vector2.MoveTowards(m_olly.position, m_path[m_currentNode], m_olly.m_speed * p_delta);
            setupNextNode();
        }

		// Reaching the final node by any kind of leg ends the state.
		if (Vector2.Distance(m_olly.position, m_path[m_path.Count - 1]) < MIN_DISTANCE)
		{
			m_olly.position = m_path[m_path.Count - 1];
			m_olly.changeState(OllyFamiliar.State.COWER);
		}
	}

    /// <summary>
    /// Acts only on arrival. It snaps Olly onto the reached node, moves the index on, clears the
    /// in-progress flags and compares heights to choose the next leg: a higher node means a jump, a
    /// lower one a fall, an equal one a walk. Past the last node it switches to COWER instead.
    /// </summary>
    private void setupNextNode()
    {
        if (Vector2.Distance(m_olly.position, m_path[m_currentNode]) < MIN_DISTANCE)
        {
            m_olly.position = m_path[m_currentNode];
            m_currentNode++;

            m_isJumping = false;
            m_isFalling = false;

            if (m_currentNode >= m_path.Count)
            {
                m_olly.changeState(OllyFamiliar.State.COWER);
                return;
            }

            if (m_olly.position.y > m_path[m_currentNode].y)
            {
                m_jumpingToNextNode = false;
                m_fallingToNextNode = true;

                //figure out fall start point
                float offset = m_olly.position.x > m_path[m_currentNode].x ? FALL_OFFSET : -FALL_OFFSET;
                m_fallStartPoint = new Vector2(m_path[m_currentNode].x + offset, m_olly.position.y);
                m_currentMoveToPoint = m_fallStartPoint;
            }
            else if (m_olly.position.y < m_path[m_currentNode].y)
            {
                m_jumpingToNextNode = true;
                m_fallingToNextNode = false;


                //figure out jump start point
                float offset = m_olly.position.x > m_path[m_currentNode].x ? JUMP_OFFSET : -JUMP_OFFSET;
                m_jumpStartPoint = new Vector2(m_path[m_currentNode].x + offset, m_olly.position.y);
                m_currentMoveToPoint = m_jumpStartPoint;
            }
            else 
            {
                m_jumpingToNextNode = false;
                m_fallingToNextNode = false;
                m_currentMoveToPoint = m_path[m_currentNode];
            }
        }
    }
}

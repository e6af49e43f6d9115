/*
 * Brings an Olly familiar in beside the player. On spawn it runs with damage off, facing away from
 * the player and drawn two sorting orders behind, toward an offset point. On arrival it idles and
 * faces the same way as the player. It then follows in the treasure room or moves to cower
 * elsewhere. The follow state keeps the base class's empty hooks.
 */
using UnityEngine;
using GameDataEditor;

public class OllyState : FamiliarState {
	protected OllyFamiliar m_olly;

	public OllyState (Familiar p_familiar) : base (p_familiar) {
		m_olly = p_familiar as OllyFamiliar;
	}
}

public class OllySpawnState : OllyState {
	Vector2 m_targetPoint;

	public OllySpawnState (Familiar p_familiar) : base (p_familiar) {}

	public override void enter () {
		base.enter ();

		Player molli = m_gameController.player;

		Utils.setActive (m_olly.damager, false);
		m_olly.animator.Play ("run");
		m_olly.scaleX = -molli.scaleX;
		m_olly.sortingLayer = molli.sortingLayer;
		m_olly.sortingOrder = molli.sortingOrder - 2;
		// The target is taken once on enter, so player movement during the run is not tracked.
		m_targetPoint = m_olly.getPlayerOffsetPoint ();
	}

	public override void update (float p_delta) {
		base.update (p_delta);

		m_olly.position = Vector2.MoveTowards (m_olly.position, m_targetPoint, m_olly.m_speed * p_delta);

		if (Vector2.Distance (m_olly.position, m_targetPoint) <= 0.01f) {
			m_olly.position = m_targetPoint;
			m_olly.animator.Play ("idle");
			Player molli = m_gameController.player;
			m_olly.scaleX = molli.scaleX;

			if (m_gameController.gameState.currentRoom == GDEItemKeys.Room_TreasureRoom) {
				m_olly.changeState (OllyFamiliar.State.FOLLOW_MOLLI);
			} else {
				m_olly.changeState (OllyFamiliar.State.MOVE_TO_COWER);
			}
		}
	}
}

public class OllyFollowMolliState: OllyState {
	public OllyFollowMolliState (Familiar p_familiar) : base (p_familiar) {}
}

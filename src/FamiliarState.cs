/*
 * Base state for familiars. Subclasses override the empty enter, update and exit hooks, and every
 * state caches the familiar plus the effects, game, state and overlay controllers taken from the
 * application controller when it is constructed.
 */
using UnityEngine;
using DG.Tweening;

public class FamiliarState {
	protected Familiar m_familiar;

	protected ApplicationController m_controller;
	protected EffectsController m_effectsController;
	protected GameController m_gameController;
	protected StateController m_stateController;
	protected DarkOverlayController m_transitionController;

	public FamiliarState (Familiar p_familiar) {
		m_familiar = p_familiar;

		m_controller = Singleton<ApplicationController>.Instance;
		m_effectsController = m_controller.getController<EffectsController>();
		m_gameController = m_controller.getController<GameController> ();
		m_stateController = m_controller.getController<StateController> ();
		m_transitionController = m_controller.getController<DarkOverlayController> ();
	}

	public virtual void enter() {
	}

	public virtual void update(float p_delta) {
	}

	public virtual void exit() {
	}
}

/*
 * Base for wave-driven behaviours: initialize stores the wave and caches the controllers from the
 * ApplicationController singleton, and the start and end hooks do nothing by default. Overrides of
 * initialize must call this base first, because the controllers are only set here.
 */
using UnityEngine;

public class WaveEventBehaviour : MonoBehaviour {
	protected Wave m_wave;

	protected ApplicationController m_appController;
	protected EffectsController m_effectsController;
	protected StateController m_stateController;
	protected GameController m_gameController;

	public virtual void initialize(Wave p_wave) {
		m_wave = p_wave;

		m_appController = Singleton<ApplicationController>.Instance;
		m_effectsController = m_appController.getController<EffectsController> ();
		m_stateController = m_appController.getController<StateController> ();
		m_gameController = m_appController.getController<GameController> ();
	}

	public virtual void OnWaveStart() {

	}

	public virtual void OnWaveEnd() {

	}
}

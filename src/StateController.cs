/*
 * Runs game flow as a state machine keyed by StateDefinition. onApplicationStart registers one
 * State per definition and enters LOADING. Update ticks the current state each frame and shows its
 * name on an optional debug label. changeState exits the old state, records it as lastState and
 * enters the new one. Update does nothing until onApplicationStart has run, and getState and
 * changeState need it to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StateController : Controller
{
	[SerializeField] protected Text m_debugLabel;
	[SerializeField] protected string m_currStateLabel;

	private StateDefinition m_currentState;
	private StateDefinition m_lastState;
	private Dictionary<StateDefinition, State> m_states;

    public StateDefinition currentState
    { get { return m_currentState; } }
    public StateDefinition lastState
    { get { return m_lastState; } }

    public override void onApplicationStart()
	{
		// Dictionary.Add throws on a repeated key, so each definition may be registered only once
		// here.
		m_states = new Dictionary<StateDefinition, State>();
		m_states.Add(StateDefinition.LOADING, new LoadingState());
        m_states.Add(StateDefinition.FLASHLIGHT_SELECT, new FlashlightSelectState());
        m_states.Add(StateDefinition.GAME_START, new GameStartState());
		m_states.Add(StateDefinition.GAME_ENTER_ROOM, new GameEnterRoomState());
		m_states.Add(StateDefinition.GAME_PAUSE, new GamePauseState());
		m_states.Add(StateDefinition.GAME_UPDATE, new GameUpdateState());
		m_states.Add(StateDefinition.STORE, new StoreState());
        m_states.Add(StateDefinition.GAME_COUNT_DOWN, new GameCountdownState());
        m_states.Add(StateDefinition.GAME_BOSS_INCOMING, new GameBossIncoming());
        m_states.Add(StateDefinition.GAME_BOSS_DEAD, new GameBossDeathState());
        m_states.Add(StateDefinition.GAME_CONTINUE, new GameContinueState());
        m_states.Add(StateDefinition.GAME_REVIVE, new GameReviveState());
        m_states.Add(StateDefinition.GAME_OPEN_DOOR, new GameOpenDoorState());
        m_states.Add(StateDefinition.GAME_EXIT_ROOM, new GameExitRoomState());
        m_states.Add(StateDefinition.GAME_TREASURE_THINK, new GameTreasureThinkState());
        m_states.Add(StateDefinition.LEVEL_SELECT, new LevelSelectState());
        m_states.Add(StateDefinition.TUTORIAL_GAMEPLAY, new TutorialStateGameplay());
        m_states.Add(StateDefinition.INTRO_CUTSCENE, new IntroCutsceneState());
        m_states.Add(StateDefinition.GAME_COMPLETE, new GameCompleteState());
        m_states.Add(StateDefinition.TALK_TO_NPC, new GameTalkToNPCState());
        m_states.Add(StateDefinition.GAME_SPECIAL_EVENT, new GameSpecialEvent());

        // m_currentState still holds the enum's default value here, so if that key is registered,
        // its exit runs before LOADING is entered.
        changeState(StateDefinition.LOADING);
	}

	void Update()
	{
		if (m_states == null)
		{
			return;
		}

		if (m_states.ContainsKey(m_currentState))
		{
			// Passes Time.deltaTime rather than GameTime.delta, so GameTime's pause flag and
			// timeScale do not affect state updates.
			m_states[m_currentState].update(Time.deltaTime);
		}

		if (m_debugLabel != null)
		{
			m_debugLabel.text = string.Format("State: {0}", m_currentState);
		}
	}

	public State getState()
	{
		// Throws KeyNotFoundException when the current definition has no registered State.
		return m_states[m_currentState];
	}

	public void changeState(StateDefinition p_state)
	{
		if (m_states.ContainsKey(m_currentState))
		{
			m_states[m_currentState].exit();	
		}

		// Runs even when p_state equals the current state, in which case that state exits, becomes
		// lastState and re-enters.
		m_lastState = m_currentState;
		m_currentState = p_state;

		if (m_states.ContainsKey(p_state))
		{
			m_states[m_currentState].enter();	
		}
	}
}

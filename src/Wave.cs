/*
 * Groups the spawners and event behaviours of one wave. initialize hands the room to the wave and
 * initializes each event behaviour. Starting a wave notifies the behaviours and then kills
 * everything the kill spawners track, and ending a wave notifies the behaviours again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Wave : MonoBehaviour {

	public int defeatedEnemyCountActivation;
	public List<Spawner> spawners;
	public List<Spawner> killSpawners;
	public List<WaveEventBehaviour> waveEventBehaviours;

	protected Room m_room;
	public Room room { get { return m_room; } }

	public void initialize(Room p_room) {
		m_room = p_room;

		for (int i = 0; i < waveEventBehaviours.Count; i++) {
			waveEventBehaviours [i].initialize (this);
		}
	}

	public void OnWaveStart() {
		for (int i = 0; i < waveEventBehaviours.Count; i++) {
			waveEventBehaviours [i].OnWaveStart ();
		}
		for (int i = 0; i < killSpawners.Count; i++) {
			killSpawners [i].kill ();
		}
	}

	public void OnWaveEnd() {
		for (int i = 0; i < waveEventBehaviours.Count; i++) {
			waveEventBehaviours [i].OnWaveEnd ();
		}
	}
}

/*
 * When the type is REMOVE, retracts the room floor chosen by m_floorIndex at wave start, at wave
 * end, or at both, as the two flags set.
 */
using UnityEngine;

public class FloorModifyWaveEvent : WaveEventBehaviour {
	public enum ModifyType {
		REMOVE,
		ADD
	}

	public ModifyType m_modifyType;
	public bool m_modifyOnWaveStart;
	public bool m_modifyOnWaveEnd;
	public int m_floorIndex;

	public override void OnWaveStart ()
	{
		if (m_modifyOnWaveStart) {
			modifyFloor ();
		}
	}

	public override void OnWaveEnd ()
	{
		if (m_modifyOnWaveEnd) {
			modifyFloor ();
		}
	}

	private void modifyFloor() {
		if (m_modifyType == ModifyType.REMOVE) {
			m_wave.room.m_floors [m_floorIndex].retractFloor ();
		}
	}
}

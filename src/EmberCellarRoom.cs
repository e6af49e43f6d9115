using UnityEngine;

public class EmberCellarRoom : NormalRoom {
	
	// NORMAL ROOM METHODS
	// ======================================================
	// put any code here you want to run before the room is prepared for use so not needed for the room
	public override void initialize()
	{
		base.initialize();
	}
	/// <summary>
	/// Must be assigned in the inspector before either toggle is called.
	/// </summary>
	public ParticleSystem m_embersExtreme;
	
	public void turnOnExtremeEmbers(){
		// Toggles the whole GameObject, so anything parented under it switches along with the
		// particles.
		m_embersExtreme.gameObject.SetActive(true);
	}
	public void turnOffExtremeEmbers(){
		m_embersExtreme.gameObject.SetActive(false);
	}
}

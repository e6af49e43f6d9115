using UnityEngine;

/// <summary>
/// A bubble around the player that takes hits in its place: the player sets m_defense, each hit it
/// absorbs takes one away, and the player pops it once none is left.
/// </summary>
public class BubbleGumShield : Entity
{
	public int m_defense;

	public override void initialize()
	{
		base.initialize();
		m_animator.Play("idle");
	}

	/// <summary>
	/// Absorbs one hit.
	/// </summary>
	public void doDamage()
	{
		m_defense--;
		m_animator.PlayWithCallBack("hit", () =>
		{
			if (m_active && m_animator.currentAnimationName.Equals("hit"))
			{
				m_animator.Play("idle");
			}
		});
	}

	/// <summary>
	/// Bursts the bubble, which goes once the pop has played.
	/// </summary>
	public void pop()
	{
		m_defense = 0;
		m_animator.PlayWithCallBack("pop", destroy);
	}

	protected override void createShadow()
	{
		// The bubble floats around the player and casts no shadow of its own.
	}
}

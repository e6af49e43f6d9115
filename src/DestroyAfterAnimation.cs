/*
 * Plays the named sprite animation on Start and destroys the whole GameObject once
 * PlayWithCallBack invokes its callback.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteAnimation))]
public class DestroyAfterAnimation : MonoBehaviour {
	private SpriteAnimation m_animator;

	public string m_animation;

	public void Start () {
		m_animator = GetComponent<SpriteAnimation>();
		m_animator.PlayWithCallBack(m_animation, delegate() {
			Destroy(this.gameObject);
		});
	}
}

/*
 * Pulses the light mask's scale toward m_scaleTo and back without end, through a DOTween yoyo loop
 * started once in Start.
 */
using UnityEngine;
using DG.Tweening;

public class SpriteLight : MonoBehaviour {

    [Header("Light Mask")]

	[SerializeField] private Transform m_lightMask;
	[SerializeField] private float m_scaleTo = 0.9f;
	[SerializeField] private float m_scaleDuration = 0.25f;
	
	void Start () {
		m_lightMask.DOScale(m_scaleTo, m_scaleDuration).SetLoops(-1, LoopType.Yoyo);
	}
}

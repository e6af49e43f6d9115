/*
 * Caches the world-space corners of a wall's box collider at initialize and exposes them, along
 * with its top, bottom, left and right edges.
 */
using UnityEngine;
using GameDataEditor;
using DG.Tweening;

public class WallEntity : Entity {
	BoxCollider2D m_collider;

	Vector2 m_topLeft;
	Vector2 m_topRight;
	Vector2 m_bottomLeft;
	Vector2 m_bottomRight;

	public BoxCollider2D collider2D { get { return m_collider; } }
	public Vector2 topLeft { get { return m_topLeft; } }
	public Vector2 topRight { get { return m_topRight; } }
	public Vector2 bottomLeft { get { return m_bottomLeft; } }
	public Vector2 bottomRight { get { return m_bottomRight; } }

	public float top { get { return topRight.y; } }
	public float bottom { get { return bottomRight.y; } }
	public float right { get { return topRight.x; } }
	public float left { get { return topLeft.x; } }

	public override void initialize () {
		base.initialize ();

		m_collider = GetComponent<BoxCollider2D> ();

		calculateSides ();
	}

	void calculateSides() {
		// Local corners are the offset plus or minus half the size. For example, with offset (0,
		// 0), size (2, 4) and the wall at (5, 0) unrotated and unscaled, left is 4, right 6, top 2
		// and bottom -2.
		var y1 = m_collider.offset.y + m_collider.size.y / 2f;
		var y2 = m_collider.offset.y - m_collider.size.y / 2f;
		var x1 = m_collider.offset.x - m_collider.size.x / 2f;
		var x2 = m_collider.offset.x + m_collider.size.x / 2f;

		// TransformPoint applies position, rotation and scale. The corners are not recomputed if
		// the wall moves later.
		m_topLeft = transform.TransformPoint(new Vector3 (x1, y1, 0f));
		m_topRight = transform.TransformPoint(new Vector3 (x2, y1, 0f));
		m_bottomLeft = transform.TransformPoint(new Vector3 (x1, y2, 0f));
		m_bottomRight = transform.TransformPoint(new Vector3 (x2, y2, 0f));
	}
}

/*
 * Snaps an effect onto the floor or wall surface found by a ray cast in the given direction and
 * rotates it to face that way.
 */
using UnityEngine;

public class TileEffect : Entity {
	public LayerMask m_collisionMask;

	public virtual void place (Vector2 p_direciton) {
		RaycastHit2D hit = Physics2D.Raycast (position, p_direciton, float.PositiveInfinity, m_collisionMask);

		if (hit.collider != null) {
			// The hit's y is held in x and its x in y, and they are swapped back when the position
			// is set.
			float x = hit.point.y;
			float y = hit.point.x;
			var floor = hit.transform.GetComponent<FloorSegmentEntity> ();
			var wall = hit.transform.GetComponent<WallEntity> ();

			if (floor != null) {
				if (p_direciton.Equals (Vector2.up)) {
					// Casting up onto a floor places the effect 0.125 below the floor's bottom.
					x = floor.bottom - 0.125f;
				} else if (p_direciton.Equals (Vector2.down)) {
					x = floor.top;
				}
			} else if (wall != null) {
				if (p_direciton.Equals (Vector2.right)) {
					y = wall.left;
				} else if (p_direciton.Equals (Vector2.left)) {
					y = wall.right;
				}
			} else {
				Debug.LogWarningFormat ("Using fallback for placing tile effect, see if floors/walls were setup in this room.");
			}

			transform.position = new Vector2 (y, x);
		}
		
		// Exact vector equality is used, so any other direction gets rotation 0. Rotation is set
		// even when nothing was hit.
		if (p_direciton.Equals (Vector2.left)) {
			rotation = 270;
		} else if (p_direciton.Equals (Vector2.right)) {
			rotation = 90;
		} else if (p_direciton.Equals (Vector2.up)) {
			rotation = 180;
		} else {
			rotation = 0;
		}
	}
}

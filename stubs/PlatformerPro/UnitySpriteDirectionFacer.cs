// Stand-in for PlatformerPro.UnitySpriteDirectionFacer: while enabled, flips its object's x scale to the Character's facing direction.
using UnityEngine;

namespace PlatformerPro
{
    public class UnitySpriteDirectionFacer : MonoBehaviour
    {
        private Character m_character;

        void LateUpdate()
        {
            if (m_character == null) m_character = GetComponentInParent<Character>();
            if (m_character == null) return;
            Vector3 scale = transform.localScale;
            transform.localScale = new Vector3(Mathf.Abs(scale.x) * m_character.LastFacedDirection, scale.y, scale.z);
        }
    }
}

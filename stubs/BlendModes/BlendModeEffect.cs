// Stand-in for Blend Modes: the BlendMode enum and the BlendModeEffect component holding an object's blend mode (it draws nothing).
using UnityEngine;

namespace BlendModes
{
    public enum BlendMode
    {
        Normal, Overlay, ColorDodge, Exclusion, HardMix
    }

    /// <summary>The component that blends its object with what lies under it, in its BlendMode.</summary>
    public class BlendModeEffect : MonoBehaviour
    {
        [SerializeField]
        private BlendMode m_blendMode = BlendMode.Normal;

        public BlendMode BlendMode
        {
            get { return m_blendMode; }
            set { m_blendMode = value; }
        }
    }
}

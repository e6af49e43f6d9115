/*
 * Declares the option sets for blend-mode masking, the kind of object being blended, and how the
 * blended image is rendered.
 */
namespace BlendModes
{
    public enum MaskBehaviour
    {
        Cutout, Normal
    }

    public enum MaskMode
    {
        Disabled, NothingButMask, EverythingButMask
    }

    public enum ObjectType
    {
        Unknown, UIDefault, UIDefaultFont, SpriteDefault, MeshDefault, ParticleDefault, ScreenOverlay
    }

    public enum RenderMode
    {
        Grab, UnifiedGrab, Framebuffer, Overlay
    }
}

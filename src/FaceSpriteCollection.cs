/*
 * Names the face sprite sets; None is the zero default.
 */
namespace DorlaRia
{
    public enum FaceSpriteCollection
    {
        None,
        Normal,
        Sad,
        NoFace
    }
}

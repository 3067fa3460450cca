namespace DorlaRia
{
    /// <summary>
    /// The arrow (or hand) pointing at a meta-tutorial target.
    /// </summary>
    public class MetaTutorialArrowConfig
    {
        public Vec2 offsetPosition = Vec2.Zero;
        public float rotation;
        public float scale = 1f;
        public bool useHand;
        public bool isFixed;
    }
}

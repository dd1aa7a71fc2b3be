namespace PriviZo.PPTParse
{
    /// <summary>
    /// Which picture effects an element has.
    /// </summary>
    public class ImageEffectInfo
    {
        public bool hasShadow;
        public bool hasGlow;
        public bool hasSoftedge;
        public bool hasReflectionSwitch;
        public bool hasShape3dRotation;
        public bool hasPrism;

        public bool hasImageEffect()
        {
            return hasShadow || hasGlow || hasSoftedge || hasReflectionSwitch || hasShape3dRotation || hasPrism;
        }
    }
}

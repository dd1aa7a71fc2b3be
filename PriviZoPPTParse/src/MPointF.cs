namespace PriviZo.PPTParse
{
    // A point or size of the parsed slide, in floats.
    public struct MPointF
    {
        public static readonly MPointF One = new MPointF(1f, 1f);

        public float x;
        public float y;

        public MPointF(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }
}

namespace PriviZo.PPTParse
{
    // A rectangle of the parsed slide, in floats; Empty (all zero) means none is given.
    public struct MRectF
    {
        public static readonly MRectF Empty = new MRectF();

        public float x;
        public float y;
        public float width;
        public float height;

        public static bool operator ==(MRectF a, MRectF b)
        {
            return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
        }

        public static bool operator !=(MRectF a, MRectF b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is MRectF && this == (MRectF)obj;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ y.GetHashCode() << 2 ^ width.GetHashCode() >> 2 ^ height.GetHashCode() << 1;
        }
    }
}

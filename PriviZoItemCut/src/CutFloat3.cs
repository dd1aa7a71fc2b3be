namespace PriviZo.ItemCut
{
    /// <summary>
    /// Reference type, so assigning it shares the instance, like CutFloat2.
    /// </summary>
    [System.Serializable]
    public class CutFloat3
    {
        public float x;
        public float y;
        public float z;

        public CutFloat3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static CutFloat3 zero
        {
            get { return new CutFloat3(0f, 0f, 0f); }
        }

        /// <summary>
        /// Always returns a new instance, like CutFloat2's.
        /// </summary>
        public static CutFloat3 operator +(CutFloat3 b, CutFloat3 c)
        {
            return new CutFloat3(b.x + c.x, b.y + c.y, b.z + c.z);
        }
    }
}

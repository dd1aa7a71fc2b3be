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
    }
}

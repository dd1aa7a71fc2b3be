namespace PriviZo.PPTParse
{
    /// <summary>
    /// A line end: its kind by name (such as "ArrowEnd") and width; none when the name is empty.
    /// </summary>
    public class LineCapInfo
    {
        public string type;
        public float width;

        public bool IsValid
        {
            get { return !string.IsNullOrEmpty(type); }
        }
    }
}

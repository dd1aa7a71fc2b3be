namespace PriviZo.ItemCut
{
    /// <summary>
    /// Settings of the crop shapes.
    /// </summary>
    public class CutShapeModule
    {
        private static CutShapeModule _instance;

        public static CutShapeModule Instance
        {
            get { return _instance ?? (_instance = new CutShapeModule()); }
        }

        /// <summary>
        /// Tag given to every crop shape's root when set.
        /// </summary>
        public string ItemShapeTag { get; set; }
    }
}

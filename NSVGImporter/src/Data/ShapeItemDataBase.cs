namespace NSVGImporter.Data
{
    /// <summary>
    /// Base of the shape configuration entries read from the shape JSON files.
    /// </summary>
    public class ShapeItemDataBase
    {
        public int id;

        public string description;

        /// <summary>
        /// Key of the multi-language text shown instead of description when set.
        /// </summary>
        public string languagekey;
    }
}

namespace NSVGImporter.Data
{
    /// <summary>
    /// An arrow head entry of ShapeArrow.json.
    /// </summary>
    public class ShapeArrowData : ShapeItemDataBase
    {
        public ShapeArrowType arrowType;
    }
}

namespace PriviZo.PPTParse
{
    /// <summary>
    /// The speaker notes of a slide.
    /// </summary>
    public class LOSlidePresentationNoteData : LOSlideItemData, ITexter
    {
        public TextStandardInfo TextInfo { get; set; } = new TextStandardInfo();
    }
}

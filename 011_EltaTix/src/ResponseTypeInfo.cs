namespace EltaTix
{
    /// <summary>
    /// What HttpHelperItem hands its callback: the response's bytes or its text.
    /// </summary>
    public static class ResponseTypeInfo
    {
        public const string BYTE = "BYTE";
        public const string TEXT = "TEXT";
    }
}

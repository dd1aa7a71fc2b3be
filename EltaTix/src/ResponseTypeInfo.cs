namespace EltaTix
{
    // What HttpHelperItem hands its callback: the response's bytes or its text.
    public static class ResponseTypeInfo
    {
        public const string BYTE = "BYTE";
        public const string TEXT = "TEXT";
    }
}

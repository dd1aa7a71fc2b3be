namespace GarreLor
{
    /// <summary>
    /// What a queued download task fetches, so that it can be resumed or its cache removed.
    /// </summary>
    internal class ResParameter
    {
        public ResType resType;
        public DownloadModel fileModel;
        public LogoModel logoModel;
        public string Url;
    }
}

/*
 * Plain value structs that carry inputs for the converters: a file and path for media, a
 * default-size flag for images and video, and a title for audio.
 */
namespace EltaTix.ResReplacer
{
    /// <summary>
    /// 音频转换参数
    /// </summary>
    public struct ConvertAudioParam
    {
        public string resFile;
        public string resPath;
        public string title;
    }

    /// <summary>
    /// 图片转换参数
    /// </summary>
    public struct ConvertImageParam
    {
        public string resFile;
        public string resPath;
        public bool isDefaultSize;
    }

    /// <summary>
    /// 文本转换参数
    /// </summary>
    public struct ConvertTextParam
    {
        /// <summary>
        /// Text conversion carries only the original and replacement strings, with no file.
        /// </summary>
        public string originContent;
        public string replaceContent;
    }

    /// <summary>
    /// 视频转换参数
    /// </summary>
    public struct ConvertVideoParam
    {
        public string resFile;
        public string resPath;
        public bool isDefaultSize;
    }
}

/*
 * Maps ImageSize values to the query-string suffixes that select an image size, such as
 * "&size=240". DownloadInfo.FullName strips a suffix of this form from a Url before taking the
 * file name.
 */
namespace GarreLor
{
    public class ImageSizeModel
    {
        // 80
        public const string IMAGE_SIZE_80 = "&size=80";
        // 120
        public const string IMAGE_SIZE_120 = "&size=120";
        // 160
        public const string IMAGE_SIZE_160 = "&size=160";
        // 240
        public const string IMAGE_SIZE_240 = "&size=240";
        // 320
        public const string IMAGE_SIZE_320 = "&size=320";
        // 480
        public const string IMAGE_SIZE_480 = "&size=480";
        // 640
        public const string IMAGE_SIZE_640 = "&size=640";
        // 960
        public const string IMAGE_SIZE_960 = "&size=960";
        // 1080
        public const string IMAGE_SIZE_1080 = "&size=1080";
        // 1200
        public const string IMAGE_SIZE_1200 = "&size=1200";


        /// <summary>
        /// Example: ImageSize.Size320 returns "&amp;size=320".
        /// </summary>
        public static string GetImageSize(ImageSize size)
        {
            switch (size)
            {
                case ImageSize.Size80:
                    return IMAGE_SIZE_80;
                case ImageSize.Size120:
                    return IMAGE_SIZE_120;
                case ImageSize.Size160:
                    return IMAGE_SIZE_160;
                case ImageSize.Size240:
                    return IMAGE_SIZE_240;
                case ImageSize.Size320:
                    return IMAGE_SIZE_320;
                case ImageSize.Size480:
                    return IMAGE_SIZE_480;
                case ImageSize.Size640:
                    return IMAGE_SIZE_640;
                case ImageSize.Size960:
                    return IMAGE_SIZE_960;
                case ImageSize.Size1080:
                    return IMAGE_SIZE_1080;
                case ImageSize.Size1200:
                    return IMAGE_SIZE_1200;
                // Any value without a case, ImageSize.None included, yields an empty string, so
                // appending the result leaves a URL unchanged.
                default:
                    return "";
            }
        }
    }
}

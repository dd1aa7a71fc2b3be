/*
 * Enums selecting a word cloud's layout, color scheme, play trigger and playback event.
 */
namespace PriviZo.WordCloud
{
    public enum WordCloudType
    {
        Unknow,
        Sphere,

        /// <summary>
        /// Shares value 1 with Sphere, so the two names compare equal.
        /// </summary>
        Staggered = Sphere,
    }

    public enum PlayEventType
    {
        Stop,
        Play,
        Pause,
        Resume,
    }

    public enum WordCloudColorType
    {
        Unknow = -1,
        Standard,
        SkyBlue,
        Orange,
        Random
    }

    public enum WordCloudPlayType
    {
        Unknow = -1,
        Click,
        Auto,
    }
}

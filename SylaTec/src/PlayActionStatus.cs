/*
 * Three play progress values: not playing (0), playing (1), play over (2).
 */
namespace SylaTec
{
    public enum PlayActionStatus
    {
        NonePlay = 0,
        Playing = 1,
        PlayOver = 2,
    }
}

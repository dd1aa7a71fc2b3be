namespace VoiceComponent
{
    /// <summary>
    /// Matches the Win32 POINT: x then y, both 32-bit.
    /// </summary>
    public struct POINT
    {
        public int x;
        public int y;
    }
}

/*
 * Text-encoding identifiers: values 1 to 5 name encodings, and UTF16_ALIGNED is the separate bit
 * 8.
 */
namespace SQLiteWrapper
{
    public enum TextEncodings
    {
        UTF8 = 1,
        UTF16LE = 2,
        UTF16BE = 3,
        UTF16 = 4,
        ANY = 5,
        UTF16_ALIGNED = 8,
    }
}

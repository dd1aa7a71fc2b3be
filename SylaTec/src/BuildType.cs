/*
 * Build kinds numbered 0 to 9; Dev is an alias sharing DEVELOPMENT's value 0.
 */
namespace SylaTec
{
    public enum BuildType
    {
        DEVELOPMENT = 0,
        DEBUG = 1,
        PRESSURE = 2,
        PREPRODUCTION = 3,
        PRODUCTION = 4,
        UCHK = 5,
        AWSCA = 6,
        DYEJIA = 7,
        UCWJT = 8,
        TextBook = 9,
        Dev = DEVELOPMENT,
    }
}

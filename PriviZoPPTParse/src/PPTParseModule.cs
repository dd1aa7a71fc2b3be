namespace PriviZo.PPTParse
{
    public class PPTParseModule
    {
    }
}

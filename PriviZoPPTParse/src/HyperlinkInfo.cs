namespace PriviZo.PPTParse
{
    public class HyperlinkInfo
    {
    }
}

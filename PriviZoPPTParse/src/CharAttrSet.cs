namespace PriviZo.PPTParse
{
    public class CharAttrSet
    {
    }
}

namespace PriviZo.PPTParse
{
    public class FillInfo
    {
    }
}

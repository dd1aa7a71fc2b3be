namespace PriviZo.PPTParse
{
    public class SlideRect
    {
    }
}

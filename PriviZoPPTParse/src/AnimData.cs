namespace PriviZo.PPTParse
{
    public class AnimData
    {
    }
}

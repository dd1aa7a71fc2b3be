namespace PriviZo.PPTParse
{
    public class ImageEffectInfo
    {
    }
}

namespace PriviZo.PPTParse
{
    public class HatchImageData
    {
    }
}

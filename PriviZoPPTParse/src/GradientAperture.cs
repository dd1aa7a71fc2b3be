namespace PriviZo.PPTParse
{
    public class GradientAperture
    {
    }
}

namespace PriviZo.PPTParse
{
    public interface ISvger
    {
    }
}

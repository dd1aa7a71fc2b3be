namespace PriviZo.PPTParse
{
    public interface ITexter
    {
    }
}

namespace PriviZo.PPTParse
{
    public interface IHyperlinker
    {
    }
}

namespace PriviZo.PPTParse
{
    public interface IBinaryInfo
    {
    }
}

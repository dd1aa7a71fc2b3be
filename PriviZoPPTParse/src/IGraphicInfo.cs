namespace PriviZo.PPTParse
{
    public interface IGraphicInfo
    {
    }
}

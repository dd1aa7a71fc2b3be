/*
 * Single-method contract that receives parsed hyperlink data for further handling.
 */
namespace SylaTec.LO
{
    public interface IHyperlinkParseRehandler
    {
        void Handle(PriviZo.Hyperlink.IHyperlinkData hyperlinkData);
    }
}

/*
 * Empty dialog that DlgMain opens for the Personal toggle.
 */
namespace ValsaRo
{
    class DlgPersonalMainView:DlgBase
    {
    }
}

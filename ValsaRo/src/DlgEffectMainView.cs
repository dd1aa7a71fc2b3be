/*
 * Empty dialog that DlgMain opens for the Effect toggle of the menu bar.
 */
namespace ValsaRo
{
    class DlgEffectMainView:DlgBase
    {
    }
}

/*
 * Declares an empty dialog type whose constructor does no work.
 */
using SylaTec;
namespace ValsaRo
{
    class DlgShareMainView : DlgBase
    {
        public DlgShareMainView()
        {

        }
    }
}

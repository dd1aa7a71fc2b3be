// Stand-in for the Tenkoku dynamic sky (Tenkoku.Core): the sky's position calculations; the project only adds it.
using UnityEngine;

namespace Tenkoku.Core
{
    public class TenkokuCalculations : MonoBehaviour
    {
    }
}

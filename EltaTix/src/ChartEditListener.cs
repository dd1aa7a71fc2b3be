using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Marks the root of a chart item; added beside ChartHandler when the chart is created.
    /// </summary>
    public class ChartEditListener : MonoBehaviour
    {
    }
}

/*
 * Initializes the 3D chart component with its asset bundle path under streaming assets when this
 * module, marked not on demand, starts.
 */
using PriviZo.ThreeDChart;
using System.IO;
using Tomato.Modularity;
using UnityEngine;

namespace PriviZo.ThreeDChartPlugin
{
    [Module(ModuleName = "3DPPT_3DCHART_PLUGIN", OnDemand = false)]
    public class ChartModule : IModule
    {
        public void Initialize(object parameter)
        {
            Chart3DComponent.Initialize(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DChart/chart3d.ab"));
        }
    }
}

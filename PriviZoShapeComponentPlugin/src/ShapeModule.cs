/*
 * Initializes the shape component when this module starts, passing its shared instance a parent
 * transform and the path of the shape asset bundle under streaming assets.
 */
using System.IO;
using Tomato.Modularity;
using UnityEngine;
using PriviZo.ShapeComponent;

namespace PriviZo.ShapeComponentPlugin
{
    [ModuleAttribute(ModuleName = "3DPPT_ShapePlugin", OnDemand = false)]
    public class ShapeModule : IModule
    {
        public void Initialize(object parameter)
        {
            // The transform of the GameObject named Canvas becomes the parent when that object
            // exists.
            var canvas = GameObject.Find("Canvas");
            if (canvas != null)
            {
                var c = canvas.transform;
                 PriviZo.ShapeComponent.ShapeModule.Instance.Initlize(c, Path.Combine (Application.streamingAssetsPath, 
                    "ThirdPlugins/Shape/3dppt_shape.ab"));
            }
            else
            {
                // Without a Canvas the component is still initialized, with a null parent
                // transform and the same bundle path.
                PriviZo.ShapeComponent.ShapeModule.Instance.Initlize(null, 
                    Path.Combine (Application.streamingAssetsPath, 
                        "ThirdPlugins/Shape/3dppt_shape.ab")
                    );
            }

        }
    }
}

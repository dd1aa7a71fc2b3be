/*
 * Lazily created shared instance that loads named assets through ResManager. Assets come from the
 * file _abName in the _abPath folder under the streaming assets path. GetMaterial loads
 * asynchronously and reports through a callback, while GetShader loads synchronously and returns
 * the result.
 */
using UnityEngine;
using ResManagerPlugin;

namespace OceanEffect
{
public class ResourcesPool {
    
    private static ResourcesPool _instance;


    private string _abName;
    /// <summary>
    /// Public, so changing it redirects every later load by this shared instance.
    /// </summary>
    public string _abPath;
    public static ResourcesPool Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ResourcesPool();
            }
            return _instance;
        }
    }

    public ResourcesPool()
    {
        _abName="resourceceto.ab";
        _abPath =Application.streamingAssetsPath + "/ThirdPlugins/Ceto/";
    }

    public void GetMaterial(string mtName,System.Action<Material> callback = null)
    {
        UnityEngine.Debug.Log("## Uni Output ## cls:ResourcesPool func:GetMaterial info: get material " + mtName);
        ResManager.AsyncLoadAssetByKey<Material>(mtName, _abPath, _abName,
                        (s, unit) =>
                        {
                            // The callback runs only for status 1 with a non-null unit. Any other
                            // outcome never invokes it, so callers get no failure signal. An asset
                            // that is not a Material arrives as null.
                            if (s == 1)
                            {
                                if (unit != null)
                                {
                                    if (callback != null)
                                    {
                                        callback(unit.ResObj as Material);
                                    }
                                }
                            }
                        });
    }

    public Shader GetShader(string shaderName,System.Action<Shader> callback = null)
    {
        Shader shader = null;
        UnityEngine.Debug.Log("## Uni Output ## cls:ResourcesPool func:GetShader info: get shader " + shaderName);
        // Returns null when the load yields no unit or the asset is not a Shader.
        // CausticsProjectorBase.Awake throws in that case.
        ResUnit shaderU = ResManager.Load(_abPath, _abName, shaderName);
        
        if (shaderU != null)
        {
            shader = shaderU.ResObj as Shader;
        }

        if (shader == null)
        {
            Debug.Log("0000000000000000000000000000000000");
            Debug.Log("0000000000000000000000000000000000");
            Debug.Log("0000000000000000000000000000000000");
            Debug.Log("0000000000000000000000000000000000");
        }


        return shader;
    }
}

}

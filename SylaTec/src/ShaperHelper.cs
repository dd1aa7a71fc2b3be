/*
 * Loads shaders by name from one asset bundle, shader.ab under StreamingAssets/ThirdPlugins and a
 * folder given by a static field, through LordeMex.LoadAssetsByAssetBundle. A null or empty name
 * returns null without loading.
 */
using System.IO;
using UnityEngine;

namespace SylaTec
{
public static class ShaperHelper
{
    /// <summary>
    /// 获取shader资源
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Shader GetShader(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;

        return LordeMex.LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<Shader>(
            AbPath, name, false);
    }

    private static readonly string AbPath = Path.Combine(
        $"{Application.streamingAssetsPath}/ThirdPlugins/{PPT3DEditorUtility.ABFolder}/", "shader.ab");
}
}

/*
 * Loads every asset named in a WeatherSystemResourceData into one Resource, using an AsyncSpawn
 * queue of load steps. Each AddLoadAction call wraps one IAssetManager.Load call in a step on the
 * shared _aq queue. The step's callback stores the loaded object into the shared Resource and
 * reports success or failure back to the queue. Shader loads also publish the shader to static
 * fields of Tenkoku effect classes, and the two skybox shaders become new Materials with fixed
 * properties. LoadResource must create _aq before any AddLoadAction call, because AddAction adds
 * to whatever instance the field holds at that moment.
 */
using System;
using System.IO;
using drabeNia.Common;
using Tenkoku.Core;
using Tenkoku.Effects;
using UnityEngine;
using Object = UnityEngine.Object;

namespace drabeNia.Tenkoku
{
    /// <summary>
    /// Builds an AsyncSpawn queue of asset loads and hands back one Resource once every queued load
    /// has reported success, or null at the first load that fails.
    /// </summary>
    public class WeatherSystemResourceLoader
    {
        /// <summary>
        /// Replaced by each LoadResource call. AddAction always adds to the instance this field
        /// holds when it runs.
        /// </summary>
        private AsyncSpawn _aq; 
        private IAssetManager _assetManager;
        /// <summary>
        /// Selects the branch in AddAction. When true, a path is queued only if a file exists
        /// there; when false, only if the path is non-empty. It starts false, and no code in this
        /// class changes it.
        /// </summary>
        private bool _isLocal = false;
        
        internal WeatherSystemResourceLoader(IAssetManager assetManager)
        {
            this._assetManager = assetManager;
        }

        /// <summary>
        /// Passes null as the fourth argument. loadFinish receives the loaded object, and
        /// AddLoadAction treats a null object as a failed load.
        /// </summary>
        internal void LoadAsset(ResType resType, string path, Action<object> loadFinish)
        {
            _assetManager.Load(resType, path, loadFinish, null);
        }
        
        // --------------------------
        // category:加载天气系统需要的资源
        // --------------------------
        internal int LoadResource(WeatherSystemResourceData resData, Action<Resource> loadFinish)
        {
            // Every setter closure below writes into this one instance, which the completion
            // callback hands back. It is created before the queue so that the callback can capture
            // it.
            Resource resCache = new Resource();
            // On failure the error is logged and loadFinish gets null, so the caller learns that
            // the load failed.
            _aq = new AsyncSpawn(result =>
            {
                Debug.Log($"cache={resCache}|succ={result.IsSuccess.ToString()}");
                if (result.IsSuccess)
                {
                    loadFinish?.Invoke(resCache);
                }
                else
                {
                    Debug.LogWarning(result.ErrorMsg);
                    loadFinish?.Invoke(null);
                }
            });

            #region 从资源管理器加载数据

            Debug.Log($"## Uni Output ## cls: func:LoadResource info: tenkokuObject {resData.prefab.tenkokuObject}");
            // The lambda is the setter: it stores the loaded asset into the matching resCache
            // field. A null or empty path queues no step, so that field stays null and cannot fail
            // the load.
            AddLoadAction<GameObject>(resData.prefab.tenkokuObject, ResType.GameObject,go => resCache.tenkoku = go);
            
            Debug.Log($"## Uni Output ## cls: func:LoadResource info: distortTex {resData.texture.distortTex}");
            AddLoadAction<Texture2D>(resData.texture.distortTex, ResType.Texture2D, tex => resCache.distortTex = tex);

            Debug.Log($"## Uni Output ## cls: func:LoadResource info: masterRamp {resData.texture.masterRamp}");
            AddLoadAction<Texture2D>(resData.texture.masterRamp, ResType.Texture2D, tex => resCache.masterRamp = tex);

            Debug.Log($"## Uni Output ## cls: func:LoadResource info: masterRamp {resData.texture.starMap}");
            AddLoadAction<Texture2D>(resData.texture.starMap, ResType.Texture2D, tex => resCache.starMap = tex);

            Debug.Log($"## Uni Output ## cls: func:LoadResource info: starData {resData.other.starData}");
            AddLoadAction<TextAsset>(resData.other.starData, ResType.TextAsset, text => resCache.starData = text);
            
            Debug.Log($"## Uni Output ## cls: func:LoadResource info: flare {resData.other.flare}");
            AddLoadAction<Flare>(resData.other.flare, ResType.Flare, flare => resCache.flare = flare);

            AddLoadAction<AudioClip>(resData.audio.rain, ResType.AudioClip, clip => resCache.rain = clip);

            AddLoadAction<AudioClip>(resData.audio.windAmbient, ResType.AudioClip, clip => resCache.windAmbient = clip);

            AddLoadAction<AudioClip>(resData.audio.windHigh, ResType.AudioClip, clip => resCache.windHigh = clip);

            AddLoadAction<AudioClip>(resData.audio.windLow, ResType.AudioClip, clip => resCache.windLow = clip);

            AddLoadAction<AudioClip>(resData.audio.dayAmbient, ResType.AudioClip, clip => resCache.dayAmbient = clip);

            AddLoadAction<AudioClip>(resData.audio.nightAmbient, ResType.AudioClip, clip => resCache.nightAmbient = clip);

            // With an empty path array the loop body never runs, and no thunderClose array is
            // allocated on resCache.
            for (int i = 0; i < resData.audio.thunderClose.Length; i++)
            {
                resCache.thunderClose = new AudioClip[resData.audio.thunderClose.Length];
                // A copy per iteration is needed because a C# for-loop variable is shared across
                // iterations. A closure capturing i directly would read its final value (3 for
                // three clips) and index past the end.
                int captureIndex = i;
                AddLoadAction(resData.audio.thunderClose[captureIndex], ResType.AudioClip, (AudioClip clip) =>
                {
                    resCache.thunderClose[captureIndex] = clip;
                });
            }

            for (int i = 0; i < resData.audio.thunderDistant.Length; i++)
            {
                resCache.thunderDistant = new AudioClip[resData.audio.thunderDistant.Length];
                int captureIndex = i;
                AddLoadAction(resData.audio.thunderDistant[captureIndex], ResType.AudioClip, (AudioClip clip) =>
                {
                    resCache.thunderDistant[captureIndex] = clip;
                });
            }

            for (int i = 0; i < resData.audio.thunderMedium.Length; i++)
            {
                resCache.thunderMedium = new AudioClip[resData.audio.thunderMedium.Length];
                int captureIndex = i;
                AddLoadAction(resData.audio.thunderMedium[captureIndex], ResType.AudioClip, (AudioClip clip) =>
                {
                    resCache.thunderMedium[captureIndex] = clip;
                });
            }

            // Besides being cached, each of these shaders is written to a static field of the
            // Tenkoku effect class that uses it. Instances of that class then see the shader
            // without a reference to resCache.
            AddLoadAction(resData.shader.sunShafts, ResType.Shader, (Shader shader) =>
            {
                resCache.sunShafts = shader;
                TenkokuSunShafts.sunShafts = resCache.sunShafts;
            });

            AddLoadAction(resData.shader.temporalReprojection, ResType.Shader, (Shader shader) =>
            {
                resCache.temporalReprojection = shader;
                Tenkoku_TemporalReprojection.reprojectionShader = resCache.temporalReprojection;
            });

            AddLoadAction(resData.shader.velocityBuffer, ResType.Shader, (Shader shader) =>
            {
                resCache.velocityBuffer = shader;
                Tenkoku_VelocityBuffer.velocityShader = resCache.velocityBuffer;
            });

            AddLoadAction(resData.shader.skyElekScatter, ResType.Shader, (Shader shader) =>
            {
                resCache.skyElekScatter = shader;
                TenkokuModule.skyelek = resCache.skyElekScatter;
            });

            AddLoadAction(resData.shader.fxFog, ResType.Shader, (Shader shader) =>
            {
                resCache.fxFog = shader;
                TenkokuSkyFog.fogShader = resCache.fxFog;
            });

            // The blur shader is only cached; WeatherSystemResourceManager later builds the sky
            // blur material from it.
            AddLoadAction(resData.shader.blur, ResType.Shader, (Shader shader) =>
            {
                resCache.blur = shader;
            });

            #endregion

            #region 从资源管理器加载数据未覆盖的数据，或生成自定义的材质
            
            // These two shaders are wrapped in new Material instances with fixed property values.
            // The Resource stores the materials, not the shaders.
            AddLoadAction(resData.shader.skyboxElek, ResType.Shader, (Shader shader) =>
            {
                var mat = new Material(shader);
                mat.SetColor("_NightColor", new Color32(0, 28, 36, 255));
                resCache.skyboxElek = mat;
            });
            
            AddLoadAction(resData.shader.skyboxLegacy, ResType.Shader, (Shader shader) =>
            {
                var mat = new Material(shader);
                mat.SetFloat("_SunSize", 0.02f);
                mat.SetFloat("_AtmosphereThickness", 0.92f);
                mat.SetColor("_SkyTint", new Color32(255, 255, 255, 255));
                mat.SetColor("_GroundColor",  new Color32(28, 23, 17, 255));
                mat.SetColor("_MieColor", new Color32(255, 255, 255, 255));
                mat.SetColor("_NightColor", new Color32(0, 28, 36, 255));
                mat.SetColor("_MoonColor", new Color32(21, 48, 54, 255));
                mat.SetFloat("_Exposure", 1f);
                resCache.skyboxLegacy = mat;
            });

            #endregion
            // Called only after every step has been added, so the queue holds the full set when it
            // starts.
            _aq.Do();

            // The caller receives the queue's count as read right after Do.
            return _aq.count;
        }

        /// <summary>
        /// Each step receives the queue's completion callback. The path filter decides whether the
        /// step is queued at all.
        /// </summary>
        private void AddAction(string path, Action<Action<AsyncResult>> action)
        {
            if (_isLocal)
            {
                if (File.Exists(path))
                {
                    _aq.Add(cb =>
                    {
                        action?.Invoke(cb);
                    });
                }
            }
            else
            {
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }
                
                _aq.Add(cb =>
                {
                    action?.Invoke(cb);
                });
            }
        }

        /// <summary>
        /// Builds one step that loads path as resType. A null object reports failure with the path
        /// prepended to the message. Otherwise the setter gets the object converted with as, and
        /// success is reported. Both branches invoke cb so that the queue learns the step's
        /// outcome.
        /// </summary>
        private void AddLoadAction<T>(string path, ResType resType, Action<T> setter)
            where T : class  
        {
            AddAction(path, cb =>
            {
                LoadAsset(resType, path, data =>
                {
                    if (data == null)
                    {
                        cb?.Invoke(AsyncResult.GetFailed(path + "加载失败！"));
                    }
                    else
                    {
                        setter?.Invoke(data as T);
                        cb?.Invoke(AsyncResult.Success);
                    }
                });
            });
        }
    }    
}

/*
 * Describes where a weather module's resources live, in prefab, texture, other, audio and shader
 * sections, and converts itself to and from JSON with JsonUtility. LoadByJson returns null after
 * logging an error when parsing throws. ToLocalPath rewrites the relative paths into full paths
 * under the streaming assets folder. It edits the object in place and adds the prefix again each
 * time it is called.
 */
using System;
using System.IO;
using UnityEngine;

namespace drabeNia.Tenkoku
{
    /// <summary>
    /// 下载的json
    /// </summary>
    public class WeatherSystemResourceData
    {
        //预制体
        public Prefabs prefab;

        //贴图
        public Textures texture;

        //其他
        public Others other;

        //音频
        public Audios audio;

        //着色器
        public Shaders shader;

        /// <summary>
        /// Callers must check for null. Both open methods in WeatherSystemManager pass this result
        /// straight to LoadAsset.
        /// </summary>
        public static WeatherSystemResourceData LoadByJson(string json)
        {
            try
            {
                return JsonUtility.FromJson<WeatherSystemResourceData>(json);
            }
            catch (Exception)
            {
                Debug.LogError("天气系统json数据存在错误");
                return null;
            }
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this);
        }

        /// <summary>
        /// Every section and the three thunder arrays must be non-null, since each is used without
        /// a check. A starMap value of tex/stars becomes streamingAssetsPath followed by
        /// /WeatherModule/LocalRes/tex/stars.
        /// </summary>
        public void ToLocalPath()
        {
            var sss = Application.streamingAssetsPath + "/WeatherModule/LocalRes/";
            // If the folder is missing, nothing is rewritten: an error is logged and the paths
            // stay relative.
            if (Directory.Exists(sss))
            {
                prefab.tenkokuObject = sss + prefab.tenkokuObject;

                texture.distortTex = sss + texture.distortTex;
                texture.masterRamp = sss + texture.masterRamp;
                texture.starMap = sss + texture.starMap;

                other.flare = sss + other.flare;
                other.starData = sss + other.starData;

                audio.dayAmbient = sss + audio.dayAmbient;
                audio.nightAmbient = sss + audio.nightAmbient;
                audio.rain = sss + audio.rain;
                audio.windAmbient = sss + audio.windAmbient;
                audio.windHigh = sss + audio.windHigh;
                audio.windLow = sss + audio.windLow;

                // The thunder clips are arrays, so each element gets the prefix separately. An
                // empty array is left unchanged.
                for (int i = 0; i < audio.thunderClose.Length; i++)
                {
                    audio.thunderClose[i] = sss + audio.thunderClose[i];
                }

                for (int i = 0; i < audio.thunderDistant.Length; i++)
                {
                    audio.thunderDistant[i] = sss + audio.thunderDistant[i];
                }

                for (int i = 0; i < audio.thunderMedium.Length; i++)
                {
                    audio.thunderMedium[i] = sss + audio.thunderMedium[i];
                }


                shader.blur = sss + shader.blur;
                shader.fxFog = sss + shader.fxFog;
                shader.skyboxElek = sss + shader.skyboxElek;
                shader.skyboxLegacy = sss + shader.skyboxLegacy;
                shader.skyElekScatter = sss + shader.skyElekScatter;
                shader.sunShafts = sss + shader.sunShafts;
                shader.temporalReprojection = sss + shader.temporalReprojection;
                shader.velocityBuffer = sss + shader.velocityBuffer;
            }
            else
            {
                Debug.LogError($"资源不存在：{sss}");
            }
        }

        /// <summary>
        /// Returns the JSON form, so a logged instance shows every path.
        /// </summary>
        public override string ToString()
        {
            return ToJson();
        }
    }
}

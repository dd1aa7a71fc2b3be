using UnityEngine;

namespace drabeNia.Tenkoku
{
    /// <summary>
    /// The loaded assets of one weather resource set, filled by WeatherSystemResourceLoader.
    /// </summary>
    public class Resource
    {
        public GameObject tenkoku;

        public Texture2D distortTex;
        public Texture2D masterRamp;
        public Texture2D starMap;

        public TextAsset starData;
        public Flare flare;

        public AudioClip rain;
        public AudioClip windAmbient;
        public AudioClip windHigh;
        public AudioClip windLow;
        public AudioClip dayAmbient;
        public AudioClip nightAmbient;
        public AudioClip[] thunderClose;
        public AudioClip[] thunderDistant;
        public AudioClip[] thunderMedium;

        public Shader sunShafts;
        public Shader temporalReprojection;
        public Shader velocityBuffer;
        public Shader skyElekScatter;
        public Shader fxFog;
        public Shader blur;

        public Material skyboxElek;
        public Material skyboxLegacy;
    }
}

/*
 * Holds every tunable weather and sky setting as a public field with a default value, so one
 * instance can be written to JSON and read back with Unity's JsonUtility. The constructor runs
 * after the field initializers. It swaps the curve fields for built-in key sets and fills the
 * existing gradients with colour ramps, so an object created with new already carries day and
 * night curves and colour ramps. LoadByJson is the parse path and gives null after logging an
 * error when parsing throws. ToJson and ToString are the write path.
 */
using System;
using UnityEngine;

namespace drabeNia.Tenkoku
{
    /// <summary>
    /// Fields are grouped under the section headers below. Integer fields such as the ...TypeIndex
    /// values are not range-checked here, so any number that arrives through JSON is kept as given.
    /// </summary>
    public class WeatherSystemData
    {
        /// <summary>
        /// 按官方写死，资源统一了的
        /// </summary>
        public string version = "v1.3.0";
        /// <summary>
        /// Empty by default, and nothing in this class fills it, so it only holds a value when one
        /// comes in through LoadByJson or a caller sets it.
        /// </summary>
        public string resourceGUID = "";


        //---------------------------------------
        //TIME
        public string name;
        public Transform manualCamera;
        //DATE/TIME:
        public int currentYear = 2018;
        /// <summary>
        /// The date and clock parts are separate integers with no calendar checks here. A default
        /// instance starts at year 2018, month 3, day 15, 13:13:13.
        /// </summary>
        public int currentMonth = 3;
        public int currentDay = 15;
        public int currentHour = 13;
        public int currentMinute = 13;
        public int currentSecond = 13;

        //GEOGRAPHIC LOCATION
        public float setLatitude = 26;
        public float setLongitude = 0;
        public int setTZOffset = 0;
        public bool enableDST = false;

        //auto time and date sync
        public bool autoTimeSync = false;
        public bool autoDateSync = false;

        //time of day automation
        public bool autoTime = false;
        public float timeCompression = 100.000f;
        /// <summary>
        /// This empty curve does not last: SetCurves in the constructor replaces it with a flat
        /// curve at value 1 from time 0 to time 1.
        /// </summary>
        public AnimationCurve timeCurves = new AnimationCurve();

        //---------------------------------------
        // SYSTEM
        public int cameraTypeIndex = 0;
        public int lightLayer = -1;
        public int ambientTypeIndex = 0;
        //Reflection Probe Options
        public bool enableProbe = true;
        public float reflectionProbeFPS = 0.5f;
        public float setRotation = 180;
        public float minimumHeight = 0f;
        public bool allowMultiLights = false;
        public bool useAutoFX = true;
        public bool disableMSA = true;
        public bool useTemporalAliasing = true;
        public bool useFSAliasing = false;
        public bool cloudLinkToTime = false;
        public bool useLegacyClouds = false;
        public float cloudQuality = 0.6f;
        public float cloudFreq = 1.000f;
        public float cloudDetail = 1.000f;
        public float precipQuality = 1;

        //---------------------------------------
        //TODAY:
        public bool enableAutoAdvance = true;
        public float systemTime = 34200;


        //---------------------------------------
        // COLOR OVERLAY
        public Gradient temperatureGradient = new Gradient();
        /// <summary>
        /// Colour fields use Color32, one byte per channel from 0 to 255. Unity's implicit
        /// conversion to Color divides by 255, so this white default becomes (1, 1, 1, 1) and
        /// colorSky's red 199 becomes about 0.78.
        /// </summary>
        public Color32 colorOverlay = new Color32(255, 255, 255, 255);

        // CURRENT SKY COLOR(S)
        public Color32 colorSky = new Color32(199, 235, 253, 65);
        public Color32 colorSkyboxMie = new Color32(255, 255, 255, 255);
        public Color32 colorSkyboxGround = new Color32(28, 23, 17, 255);
        public Color32 colorFog = new Color32(118, 168, 204, 129);
        public Color32 lightningColor = new Color32(175, 198, 206, 128);
        public Color32 moonHorizColor = new Color32(255, 69, 0, 218);

        public Color32 colorAmbient = new Color32(0, 0, 0, 60);
        public float ambientDayAmt = 0.4f;
        public float ambientNightAmt = 1.000f;
        public bool useAmbient = true;
        public bool adjustOvercastAmbient = true;
        public int colorTypeIndex = 0;

        // COLORS
        public Gradient cloudGradient = new Gradient();
        /// <summary>
        /// Like cloudGradient above, these start as empty Gradient objects and stay the same
        /// objects. SetGradient only calls SetKeys on them, which works because C# runs field
        /// initializers before the constructor body.
        /// </summary>
        public Gradient cloudAmbGradient = new Gradient();
        public Gradient sunGradient = new Gradient();
        public Gradient horizGradient = new Gradient();
        public Gradient skyGradient = new Gradient();
        public Gradient ambColorGradient = new Gradient();
        public Gradient moonGradient = new Gradient();
        public Gradient ambDayGradient = new Gradient();
        public Gradient ambLightGradient = new Gradient();




        // SUN
        public int sunTypeIndex = 0;
        public float sunBright = 1;
        public float sunSat = 1;

        //SUN SKY ADDITONS:
        public float skyBrightness = 1;
        public float mieAmount = 0.2f;
        public float sunSize = 0.02f;

        // MOON
        public int moonTypeIndex = 0;
        public float moonBright = 1;
        public float moonSat = 1;
        public float nightBrightness = 0.134f;
        public float mieMnAmount = 0.3f;
        public float moonSize = 0.02f;
        public float moonPos = 0;

        //STARS
        public int starTypeIndex = 0;
        public float starIntensity = 1;
        public float planetIntensity = 1;
        public float starPos = 0;

        // AURORA
        public int auroraTypeIndex = 0;
        public float auroraLatitude = 60;
        public float auroraIntensity = 0.5f;
        public float auroraSpeed = 0.5f;

        // GALAXY SETTINGS
        public int galaxyTypeIndex = 0;
        public float galaxyIntensity = 0.1f;
        public float galaxyPos = 0;

        // GALAXY TEXTURE
        public int galaxyTexIndex = 0;

        
            
        
        
        // BASIC ATMOSPHERE SETTINGS
        public int atmosphereModelTypeIndex = 0;
        public float atmosphereDensity = 0.5f;
        public float horizonDensity = 2;
        public float horizonDensityHeight = 0.34f;


        // FOG
        public bool enableFog = true;
        public bool autoFog = false;
        public float fogAtmosphere = 10f;

        //      BASIC FOG SETTINGS
        public float fogDistance = 1500;
        public float fadeDistance = 1;
        public float fogObscurance = 1.000f;
        public float fogDensity = 1.000f;

        //      SUNRAYS
        public bool useSunRays = true;
        public float sunRayIntensity = 0.2f;
        public float sunRayLength = 0.2f;

        //      SUN/MOON FLARE
        public bool useSunFlare = true;

        // WEATHER TYPES 
        public int weatherTypeIndex = 0;

        // CLOUD TYPES
        public float weather_cloudAltoStratusAmt = 0; //type of cloud
        public float weather_cloudCirrusAmt = 0; //type of cloud
        public float weather_cloudCumulusAmt = 0; //type of cloud

        //main cloud control
        public float weather_OvercastAmt = 0;
        public float weather_OvercastDarkeningAmt = 1;

        //      CLOUD MODIFIERS
        //default scale of clouds
        public float weather_cloudScale = 8; //default 8    
        //default speed of clouds
        public float weather_cloudSpeed = 0.038f;

        //      PRECIPITATION CONTROLS
        public float weather_RainAmt = 0;
        /// <summary>
        /// Rain and snow, like the cloud, overcast, fog, wind, rainbow and lightning amounts,
        /// default to 0, so a new instance starts with none of them. The non-zero weather defaults
        /// are the darkening factor, scale, speed, directions, range and timings.
        /// </summary>
        public float weather_SnowAmt = 0;

        //      FOG & LOW ATMOSPHERE EFFECTS
        public float weather_FogAmt = 0;
        public float weather_FogHeight = 0;

        //      WIND CONTROL
        public float weather_WindAmt = 0;
        public float weather_WindDir = 280;

        //      TEMPERATURE & HUMIDITY
        public float weather_temperature = 0;
        public float weather_humidity = 0;

        //      ADDITIONAL EFFECTS
        //rainbow
        public float weather_rainbow = 0;
        //     LIGHTNING AND DIRECTION SETTINGS
        public float weather_lightning = 0;
        public float weather_lightningDir = 110;
        public float weather_lightningRange = 180;

        // FORECAST/WEATHER DISTRIBUTION
        public bool weather_forceUpdate = false;
        public float weather_autoForecastTime = 0.01f;
        public float weather_TransitionTime = 60;

        // AUDIO EFFECTS
        public bool enableSoundFX = true;
        public bool enableTimeAdjust = true;

        //      VOLUME CONTROL
        public float overallVolume = 1;
        public float volumeWind = 0.935f;
        public float volumeTurb1 = 0.44f;
        public float volumeTurb2 = 0.44f;
        public float volumeRain = 0.438f;
        public float volumeThunder = 1;
        //day/night ambient effects
        public float volumeAmbDay = 0.484f;
        /// <summary>
        /// The four ambient sound curves start empty here. SetCurves assigns brand-new
        /// AnimationCurve objects to them, unlike the gradients, which are filled in place.
        /// </summary>
        public AnimationCurve curveAmbDay24 = new AnimationCurve();
        public AnimationCurve curveAmbDayYR = new AnimationCurve();
        public float volumeAmbNight = 0.506f;
        public AnimationCurve curveAmbNight24 = new AnimationCurve();
        public AnimationCurve curveAmbNightYR = new AnimationCurve();

        /// <summary>
        /// Field initializers have already run when this body starts. The two calls touch separate
        /// fields (curves versus gradients), so their order does not change the result.
        /// </summary>
        public WeatherSystemData()
        {
            SetCurves();
            SetGradient();
        }

        /// <summary>
        /// Builds a fresh two-key alpha array that is fully opaque at time 0 and time 1. Unity
        /// gradients take alpha only from alpha keys, so every gradient built in SetGradient
        /// evaluates to alpha 1 everywhere, and the alpha bytes of its Color32 colour keys do not
        /// affect the result.
        /// </summary>
        private GradientAlphaKey[] GradientAlphaKey()
        {
            // GradientAlphaKey is a struct, so writing through alphaKey[0] edits the array element
            // itself. The GradientColorKey arrays in SetGradient rely on the same rule.
            GradientAlphaKey[] alphaKey = new GradientAlphaKey[2];
            alphaKey[0].alpha = 1f;
            alphaKey[0].time = 0f;
            alphaKey[1].alpha = 1f;
            alphaKey[1].time = 1f;
            return alphaKey;

        }

        /// <summary>
        /// Parses the text with JsonUtility into a new instance. Any exception thrown while parsing
        /// is caught, logged as an error and turned into a null return, so callers must test for
        /// null rather than catch.
        /// </summary>
        public static WeatherSystemData LoadByJson(string json)
        {
            try
            {
                return JsonUtility.FromJson<WeatherSystemData>(json);
            }
            catch (Exception)
            {
                Debug.LogError("天气系统json数据存在错误");
                return null;
            }
        }

        /// <summary>
        /// Each curve is built from (time, value) keyframes. That Keyframe constructor sets both
        /// tangents to zero, so the curve eases flatly into and out of every key instead of
        /// changing in straight lines.
        /// </summary>
        private void SetCurves()
        {
            Keyframe[] keys = { new Keyframe(0, 1), new Keyframe(1,1) };
            timeCurves = new AnimationCurve(keys);

            Keyframe[] keys1;
            keys1 = new Keyframe[6];
            // Day curve: 0 up to 0.2, eases to 1 by 0.3, holds 1 until 0.6, eases back to 0 by
            // 0.75 and stays 0 to the end. With flat tangents, evaluating at 0.45 gives exactly 1,
            // and 0.25, halfway up the rise, gives 0.5.
            keys1[0] = new Keyframe(0f, 0f);
            keys1[1] = new Keyframe(0.2f, 0f);
            keys1[2] = new Keyframe(0.3f, 1f);
            keys1[3] = new Keyframe(0.6f, 1f);
            keys1[4] = new Keyframe(0.75f, 0f);
            keys1[5] = new Keyframe(1, 0f);
            curveAmbDay24 = new AnimationCurve(keys1);

            Keyframe[] keys2 = { new Keyframe(1, 1), new Keyframe(1, 1) };
            curveAmbDayYR = new AnimationCurve(keys2);

            // From 0.2 on, these night keys are the reverse of curveAmbDay24: 1 at 0.2, 0 from 0.3
            // through 0.6, and back to 1 at 0.75, held to 1. At 0.45 the day curve reads 1 and
            // this one reads 0.
            keys1 = new Keyframe[6];
            keys1[0] = new Keyframe(1f, 1f);
            keys1[1] = new Keyframe(0.2f, 1f);
            keys1[2] = new Keyframe(0.3f, 0f);
            keys1[3] = new Keyframe(0.6f, 0f);
            keys1[4] = new Keyframe(0.75f, 1f);
            keys1[5] = new Keyframe(1, 1f);
            curveAmbNight24 = new AnimationCurve(keys1);

            // curveAmbNightYR gets the same six keys as curveAmbDay24, so the two curves evaluate
            // the same at every time.
            keys1 = new Keyframe[6];
            keys1[0] = new Keyframe(0f, 0f);
            keys1[1] = new Keyframe(0.2f, 0f);
            keys1[2] = new Keyframe(0.3f, 1f);
            keys1[3] = new Keyframe(0.6f, 1f);
            keys1[4] = new Keyframe(0.75f, 0f);
            keys1[5] = new Keyframe(1, 0f);
            curveAmbNightYR = new AnimationCurve(keys1);
        }

        /// <summary>
        /// Loads the built-in colour ramps into the existing gradients with SetKeys, each paired
        /// with the all-opaque alpha keys. Gradient time runs from 0 to 1. Before the first key the
        /// first colour holds and after the last key the last colour holds, so cloudGradient is
        /// black up to 0.463 and white from 0.665 on. Unity allows at most eight colour keys, and
        /// every set here uses three to six.
        /// </summary>
        private void SetGradient()
        {
            GradientColorKey[] colorKey;

            // Colours between keys blend linearly. Halfway between black at 0.4633 and (204, 49,
            // 3) at 0.5142, about time 0.489, cloudGradient's red is about 102 out of 255, roughly
            // 0.4.
            colorKey = new GradientColorKey[5];
            colorKey[0].color = new Color32(0, 0, 0, 255);
            colorKey[0].time = 0.4632639f;
            colorKey[1].color = new Color32(204, 49, 3, 255);
            colorKey[1].time = 0.5141985f;
            colorKey[2].color = new Color32(249, 38, 0, 0);
            colorKey[2].time = 0.5739529f;
            colorKey[3].color = new Color32(255, 216, 44, 0);
            colorKey[3].time = 0.63859f;
            colorKey[4].color = new Color32(255, 255, 255, 0);
            colorKey[4].time = 0.6651407f;
            cloudGradient.SetKeys(colorKey, GradientAlphaKey());


            colorKey = new GradientColorKey[6];
            colorKey[0].color = new Color32(0, 0, 0, 255);
            colorKey[0].time = 0.4828565f;
            colorKey[1].color = new Color32(53, 58, 54, 255);
            colorKey[1].time = 0.5298696f;
            colorKey[2].color = new Color32(128, 141, 130, 0);
            colorKey[2].time = 0.5504387f;
            colorKey[3].color = new Color32(214, 135, 53, 0);
            colorKey[3].time = 0.56318f;
            colorKey[4].color = new Color32(212, 192, 150, 0);
            colorKey[4].time = 0.5857023f;
            colorKey[5].color = new Color32(255, 255, 255, 0);
            colorKey[5].time = 0.6043031f;
            cloudAmbGradient.SetKeys(colorKey, GradientAlphaKey());


            // sunGradient climbs from black at 0.403 through dark and warm keys to near-white
            // (255, 254, 251) at 0.593, and holds that colour after it.
            colorKey = new GradientColorKey[6];
            colorKey[0].color = new Color32(0, 0, 0, 255);
            colorKey[0].time = 0.4027314f;
            colorKey[1].color = new Color32(33, 29, 32, 255);
            colorKey[1].time = 0.4280156f;
            colorKey[2].color = new Color32(62, 23, 0, 0);
            colorKey[2].time = 0.452491f;
            colorKey[3].color = new Color32(255, 154, 96, 0);
            colorKey[3].time = 0.4897231f;
            colorKey[4].color = new Color32(255, 226, 178, 0);
            colorKey[4].time = 0.5288929f;
            colorKey[5].color = new Color32(255, 254, 251, 0);
            colorKey[5].time = 0.5932403f;
            sunGradient.SetKeys(colorKey, GradientAlphaKey());

            colorKey = new GradientColorKey[5];
            colorKey[0].color = new Color32(26, 63, 78, 255);
            colorKey[0].time = 0.3850462f;
            colorKey[1].color = new Color32(108, 111, 108, 255);
            colorKey[1].time = 0.4815137f;
            colorKey[2].color = new Color32(112, 113, 112, 0);
            colorKey[2].time = 0.5289387f;
            colorKey[3].color = new Color32(131, 190, 237, 0);
            colorKey[3].time = 0.6326391f;
            colorKey[4].color = new Color32(193, 227, 254, 0);
            colorKey[4].time = 0.7266957f;
            horizGradient.SetKeys(colorKey, GradientAlphaKey());


            // Keys 1 and 2 share the colour (79, 92, 107), so skyGradient stays flat on that
            // colour between 0.401 and 0.488 before blending to (193, 226, 254) at 0.606.
            colorKey = new GradientColorKey[4];
            colorKey[0].color = new Color32(2, 2, 2, 255);
            colorKey[0].time = 0.3287709f;
            colorKey[1].color = new Color32(79, 92, 107, 255);
            colorKey[1].time = 0.4011292f;
            colorKey[2].color = new Color32(79, 92, 107, 0);
            colorKey[2].time = 0.4882429f;
            colorKey[3].color = new Color32(193, 226, 254, 0);
            colorKey[3].time = 0.6061036f;
            skyGradient.SetKeys(colorKey, GradientAlphaKey());


            colorKey = new GradientColorKey[6];
            colorKey[0].color = new Color32(0, 1, 1, 255);
            colorKey[0].time = 0.3966735f;
            colorKey[1].color = new Color32(44, 65, 71, 255);
            colorKey[1].time = 0.4356909f;
            colorKey[2].color = new Color32(118, 108, 108, 0);
            colorKey[2].time = 0.4831159f;
            colorKey[3].color = new Color32(139, 175, 184, 0);
            colorKey[3].time = 0.5494621f;
            colorKey[4].color = new Color32(165, 200, 210, 0);
            colorKey[4].time = 0.5984283f;
            colorKey[5].color = new Color32(184, 167, 136, 0);
            colorKey[5].time = 0.8285954f;
            ambColorGradient.SetKeys(colorKey, GradientAlphaKey());

            colorKey = new GradientColorKey[3];
            colorKey[0].color = new Color32(112, 151, 178, 255);
            colorKey[0].time = 0.4538033f;
            colorKey[1].color = new Color32(204, 213, 221, 255);
            colorKey[1].time = 0.6735332f;
            colorKey[2].color = new Color32(204, 213, 221, 0);
            colorKey[2].time = 0.6382391f;
            moonGradient.SetKeys(colorKey, GradientAlphaKey());

            colorKey = new GradientColorKey[3];
            colorKey[0].color = new Color32(0, 0, 0, 255);
            colorKey[0].time = 0.3909819f;
            colorKey[1].color = new Color32(255, 255, 255, 255);
            colorKey[1].time = 0.5050583f;
            colorKey[2].color = new Color32(255, 255, 255, 0);
            colorKey[2].time = 0.50486f;
            ambDayGradient.SetKeys(colorKey, GradientAlphaKey());


            // ambLightGradient blends from black at 0.449 to white at 0.550. The third key is the
            // same white, so it stays white from 0.550 to the end.
            colorKey = new GradientColorKey[3];
            colorKey[0].color = new Color32(0, 0, 0, 255);
            colorKey[0].time = 0.4489357f;
            colorKey[1].color = new Color32(255, 255, 255, 255);
            colorKey[1].time = 0.5501335f;
            colorKey[2].color = new Color32(255, 255, 255, 0);
            colorKey[2].time = 0.6197757f;
            ambLightGradient.SetKeys(colorKey, GradientAlphaKey());

            // temperatureGradient starts at (206, 229, 255) up to 0.150, is white from 0.383 to
            // 0.657, and ends at (255, 218, 124) from 0.858 on.
            colorKey = new GradientColorKey[4];
            colorKey[0].color = new Color32(206, 229, 255, 255);
            colorKey[0].time = 0.1498588f;
            colorKey[1].color = new Color32(255, 255, 255, 255);
            colorKey[1].time = 0.3829557f;
            colorKey[2].color = new Color32(255, 255, 255, 0);
            colorKey[2].time = 0.6572061f;
            colorKey[3].color = new Color32(255, 218, 124, 0);
            colorKey[3].time = 0.8579843f;
            temperatureGradient.SetKeys(colorKey, GradientAlphaKey());
        }

        /// <summary>
        /// Serializes this object's public fields with JsonUtility, producing the text that
        /// LoadByJson reads back.
        /// </summary>
        public string ToJson()
        {
            return JsonUtility.ToJson(this);
        }

        /// <summary>
        /// Returns the full JSON, so logging an instance or putting it in an interpolated string
        /// prints every setting.
        /// </summary>
        public override string ToString()
        {
            return ToJson();
        }

    }
}

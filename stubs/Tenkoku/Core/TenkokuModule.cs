// Stand-in for the Tenkoku dynamic sky (Tenkoku.Core): the sky module, a holder of the sky, weather and
// sound settings the project reads and writes. Nothing is drawn or played.
using System;
using UnityEngine;

namespace Tenkoku.Core
{
    public class TenkokuModule : MonoBehaviour
    {
        public static Shader skyelek;

        public bool useAutoTime;
        public Texture colorRamp;
        public bool adjustOvercastAmbient;
        public bool allowMultiLights;
        public Gradient ambColorGradient = new Gradient();
        public Gradient ambDayGradient = new Gradient();
        public Gradient ambLightGradient = new Gradient();
        public float ambientDayAmt;
        public float ambientNightAmt;
        public int ambientTypeIndex;
        public float atmosphereDensity;
        public int atmosphereModelTypeIndex;
        public AudioClip audioAmbDay;
        public AudioClip audioAmbNight;
        public AudioClip audioRain;
        public AudioClip audioTurb1;
        public AudioClip audioTurb2;
        public AudioClip audioWind;
        public float auroraIntensity;
        public float auroraLatitude;
        public float auroraSpeed;
        public int auroraTypeIndex;
        public bool autoDateSync;
        public bool autoFog;
        public bool autoTime;
        public bool autoTimeSync;
        public int cameraTypeIndex;
        public Gradient cloudAmbGradient = new Gradient();
        public float cloudDetail;
        public float cloudFreq;
        public Gradient cloudGradient = new Gradient();
        public bool cloudLinkToTime;
        public float cloudQuality;
        public Color32 colorAmbient;
        public Color32 colorFog;
        public Color32 colorOverlay;
        public Color32 colorSky;
        public Color32 colorSkyboxGround;
        public Color32 colorSkyboxMie;
        public int colorTypeIndex;
        public int currentDay;
        public int currentHour;
        public int currentMinute;
        public int currentMonth;
        public int currentSecond;
        public int currentYear;
        public AnimationCurve curveAmbDay24 = new AnimationCurve();
        public AnimationCurve curveAmbDayYR = new AnimationCurve();
        public AnimationCurve curveAmbNight24 = new AnimationCurve();
        public AnimationCurve curveAmbNightYR = new AnimationCurve();
        public bool disableMSA;
        public bool enableAutoAdvance;
        public bool enableDST;
        public bool enableFog;
        public bool enableProbe;
        public bool enableSoundFX;
        public bool enableTimeAdjust;
        public float fadeDistance;
        public Flare flareObject;
        public float fogAtmosphere;
        public float fogDensity;
        public float fogDistance;
        public float fogObscurance;
        public float galaxyIntensity;
        public float galaxyPos;
        public Texture galaxyTex;
        public int galaxyTexIndex;
        public int galaxyTypeIndex;
        public Gradient horizGradient = new Gradient();
        public float horizonDensity;
        public float horizonDensityHeight;
        public int lightLayer;
        public Color32 lightningColor;
        public Transform manualCamera;
        public float mieAmount;
        public float mieMnAmount;
        public float minimumHeight;
        public float moonBright;
        public Gradient moonGradient = new Gradient();
        public Color32 moonHorizColor;
        public float moonPos;
        public float moonSat;
        public float moonSize;
        public int moonTypeIndex;
        public float nightBrightness;
        public float overallVolume;
        public float planetIntensity;
        public float precipQuality;
        public float reflectionProbeFPS;
        public float setLatitude;
        public float setLongitude;
        public float setRotation;
        public int setTZOffset;
        public float skyBrightness;
        public Gradient skyGradient = new Gradient();
        public float starIntensity;
        public float starPos;
        public int starTypeIndex;
        public float sunBright;
        public Gradient sunGradient = new Gradient();
        public float sunRayIntensity;
        public float sunRayLength;
        public float sunSat;
        public float sunSize;
        public int sunTypeIndex;
        public float systemTime;
        public Gradient temperatureGradient = new Gradient();
        public string tenkokuResId;
        public float timeCompression;
        public AnimationCurve timeCurves = new AnimationCurve();
        public bool useAmbient;
        public bool useAutoFX;
        public bool useFSAliasing;
        public bool useLegacyClouds;
        public bool useSunFlare;
        public bool useSunRays;
        public bool useTemporalAliasing;
        public float volumeAmbDay;
        public float volumeAmbNight;
        public float volumeRain;
        public float volumeThunder;
        public float volumeTurb1;
        public float volumeTurb2;
        public float volumeWind;
        public int weatherTypeIndex;
        public float weather_FogAmt;
        public float weather_FogHeight;
        public float weather_OvercastAmt;
        public float weather_OvercastDarkeningAmt;
        public float weather_RainAmt;
        public float weather_SnowAmt;
        public float weather_TransitionTime;
        public float weather_WindAmt;
        public float weather_WindDir;
        public float weather_autoForecastTime;
        public float weather_cloudAltoStratusAmt;
        public float weather_cloudCirrusAmt;
        public float weather_cloudCumulusAmt;
        public float weather_cloudScale;
        public float weather_cloudSpeed;
        public bool weather_forceUpdate;
        public float weather_humidity;
        public float weather_lightning;
        public float weather_lightningDir;
        public float weather_lightningRange;
        public float weather_rainbow;
        public float weather_temperature;

        // The number of days in the month of the year (1..12); a month outside that range counts as 31 days.
        public int RecalculateLeapYear(int month, int year)
        {
            if (month < 1 || month > 12)
                return 31;
            return DateTime.DaysInMonth(Math.Max(1, Math.Min(9999, year)), month);
        }
    }
}

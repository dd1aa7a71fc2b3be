/*
 * Connects one Tenkoku sky module to a serialisable settings object, WeatherSystemData, in both
 * directions. GetData copies the module's settings into a new data object, and UpdateWeatherSystem
 * copies a data object back into the module field by field. UpdateByJsonPath reads a file, parses
 * it with WeatherSystemData.LoadByJson, and applies it in one of two ways: directly to the held
 * module, or to a module that WeatherSystemManager opens and hands to a callback. The control
 * keeps its own state: the held module plus three identity strings (name, version and resource
 * id). GetData reports these strings and UpdateWeatherSystem replaces them. The editor properties
 * read and write that same module, and many numeric ones clamp to fixed ranges, so a module swap
 * re-targets every property at once.
 */
using System.IO;
using UnityEngine;
using Tenkoku.Core;
using drabeNia.Tenkoku;

namespace quadario.Weather.Tenkoku {
    /// <summary>
    /// Wraps one TenkokuModule. It can export the module's settings, apply a settings object or
    /// file, and expose each setting to an editor. Only the editor properties clamp values, while
    /// applying a data object copies values raw. Every property reads and writes the live module,
    /// so _tenkokuModule must be non-null before any of them is used.
    /// </summary>
    public class WeatherSystemControl
    {
        /// <summary>
        /// The module that every read and write in this class goes through. Apart from the
        /// constructor, only the open callbacks in UpdateByJsonPath replace it. After such a swap,
        /// GetData, UpdateWeatherSystem and every editor property act on the new module, and this
        /// control keeps no reference to the old one.
        /// </summary>
        private TenkokuModule _tenkokuModule = null;

        /// <summary>
        /// Empty until the first UpdateWeatherSystem. A GetData call made earlier exports an empty
        /// name and version.
        /// </summary>
        private string _curName = "";
        /// <summary>
        /// Set next to _curName, from the data's version field, in UpdateWeatherSystem. This
        /// control never compares or checks it and only hands it back through GetData, so any
        /// string, including null, is kept as given.
        /// </summary>
        private string _curVersion = "";

        /// <summary>
        /// UpdateByJsonPath compares this against the loaded file's resourceGUID to decide whether
        /// a module must be opened. The != test on strings is ordinal and case-sensitive, so ids
        /// that differ only in letter case count as different resources. For example, if a file's
        /// resourceGUID is null while this field holds "" (empty), the two are unequal, so a local
        /// load checks File.Exists(null), which returns false. The data then goes to the held
        /// module, and this field becomes null.
        /// </summary>
        private string _resGUID = "";

        /// <summary>
        /// The resource id is read from the module once, here. After that it changes only when
        /// UpdateWeatherSystem applies data carrying another id. A null module throws at this
        /// point, because tenkokuResId is read immediately.
        /// </summary>
        public WeatherSystemControl(TenkokuModule tenkokuModule)
        {
            _tenkokuModule = tenkokuModule;
            // From construction on, the control takes the module's own id as its identity. A
            // GetData call before any load therefore already reports a real resource id next to
            // the empty name and version.
            _resGUID = _tenkokuModule.tenkokuResId;
        }

        /// <summary>
        /// 获取
        /// </summary>
        public WeatherSystemData GetData()
        {
            // Builds a snapshot of the module's settings together with this control's name,
            // version and resource id. Value fields are copied. Gradients, curves and the camera
            // Transform are references, so mutating them through the returned object changes the
            // live module.
            var genParams = new WeatherSystemData();

            // These three come from this control's own fields, not from the module. See
            // UpdateWeatherSystem for when they change.
            genParams.version = _curVersion;
            // UpdateByJsonPath later compares this exported id with _resGUID. Saving the result of
            // GetData and loading it back into the same control therefore matches, takes the
            // direct branch and opens no module.
            genParams.resourceGUID = _resGUID;
            // The name is passed through as stored. If the last applied data had a null name, the
            // export carries null rather than an empty string.
            genParams.name = _curName;

            // Date fields are read as the module holds them, without the editor clamps. A month of
            // 13 that a raw apply wrote comes back out here as 13.
            genParams.currentYear = _tenkokuModule.currentYear;
            genParams.currentMonth = _tenkokuModule.currentMonth;
            genParams.currentDay = _tenkokuModule.currentDay;

            // Hour, minute and second are exported in the order in which UpdateWeatherSystem
            // writes them back, so the two methods stay field-for-field symmetric and are easy to
            // compare line by line.
            genParams.currentHour = _tenkokuModule.currentHour;
            genParams.currentMinute = _tenkokuModule.currentMinute;
            genParams.currentSecond = _tenkokuModule.currentSecond;

            // Latitude and longitude are exported as stored. A value outside -90..90 or -180..180
            // that reached the module by a raw apply is not corrected on the way out.
            genParams.setLatitude = _tenkokuModule.setLatitude;
            genParams.setLongitude = _tenkokuModule.setLongitude;
            genParams.setTZOffset = _tenkokuModule.setTZOffset;
            genParams.enableDST = _tenkokuModule.enableDST;

            // The two sync flags are plain booleans with no paired module flag. They round-trip
            // one to one, unlike autoTime below.
            genParams.autoTimeSync = _tenkokuModule.autoTimeSync;
            genParams.autoDateSync = _tenkokuModule.autoDateSync;
            // useAutoTime is not exported. On load it is rebuilt from autoTime, so the two always
            // round-trip as equal.
            genParams.autoTime = _tenkokuModule.autoTime;

            // timeCompression has no clamp on any path in this class, so a zero or negative value
            // held by the module is exported unchanged.
            genParams.timeCompression = _tenkokuModule.timeCompression;
            // This is a shared reference, not a copy of the curve.
            genParams.timeCurves = _tenkokuModule.timeCurves;

            // The index is a plain int, so it survives a text round trip even where the camera
            // reference next to it does not.
            genParams.cameraTypeIndex = _tenkokuModule.cameraTypeIndex;
            // The Transform reference itself is exported. Serialising it to text does not carry
            // the scene object.
            genParams.manualCamera = _tenkokuModule.manualCamera;

            // lightLayer is an int that no code in this class range-checks. Any value the module
            // holds, including a negative one, is exported.
            genParams.lightLayer = _tenkokuModule.lightLayer;

            // The ambient type and probe settings are value fields. The snapshot therefore does
            // not follow later changes to the module for these, unlike the gradients and curves.
            genParams.ambientTypeIndex = _tenkokuModule.ambientTypeIndex;
            genParams.enableProbe = _tenkokuModule.enableProbe;
            genParams.reflectionProbeFPS = _tenkokuModule.reflectionProbeFPS;

            // Rotation and minimum height have editor clamps starting at 0, but they are read here
            // as stored. A rotation of 360 written by a file load is exported as 360.
            genParams.setRotation = _tenkokuModule.setRotation;
            genParams.minimumHeight = _tenkokuModule.minimumHeight;

            // These five booleans are copied by value and have no paired module flags, so
            // exporting and re-applying them leaves the module exactly as it was.
            genParams.allowMultiLights = _tenkokuModule.allowMultiLights;
            genParams.useAutoFX = _tenkokuModule.useAutoFX;
            genParams.disableMSA = _tenkokuModule.disableMSA;
            genParams.useTemporalAliasing = _tenkokuModule.useTemporalAliasing;
            genParams.useFSAliasing = _tenkokuModule.useFSAliasing;

            // The cloud and precipitation quality values are exported raw. Only the editor setter
            // enforces the cloudQuality floor of 0.25, so a cloudQuality of 0.1 that a file load
            // wrote is exported as 0.1.
            genParams.cloudLinkToTime = _tenkokuModule.cloudLinkToTime;
            genParams.useLegacyClouds = _tenkokuModule.useLegacyClouds;
            genParams.cloudQuality = _tenkokuModule.cloudQuality;
            genParams.cloudFreq = _tenkokuModule.cloudFreq;
            genParams.cloudDetail = _tenkokuModule.cloudDetail;
            genParams.precipQuality = _tenkokuModule.precipQuality;

            // systemTime is exported as is and written back raw. A saved file therefore restores
            // the module's systemTime to the saved float when it is applied.
            genParams.enableAutoAdvance = _tenkokuModule.enableAutoAdvance;
            genParams.systemTime = _tenkokuModule.systemTime;

            genParams.temperatureGradient = _tenkokuModule.temperatureGradient;

            // Color32 is a struct, so these colours are copied. Changing a colour on the returned
            // object has no effect on the module until the object is passed to
            // UpdateWeatherSystem.
            genParams.colorOverlay = _tenkokuModule.colorOverlay;
            genParams.colorSky = _tenkokuModule.colorSky;
            genParams.colorSkyboxMie = _tenkokuModule.colorSkyboxMie;
            genParams.colorSkyboxGround = _tenkokuModule.colorSkyboxGround;
            genParams.colorFog = _tenkokuModule.colorFog;
            genParams.lightningColor = _tenkokuModule.lightningColor;
            genParams.moonHorizColor = _tenkokuModule.moonHorizColor;
            genParams.colorAmbient = _tenkokuModule.colorAmbient;
            // Neither ambient amount is clamped here. The day and night amounts keep whatever
            // values the module holds, even above the editor caps.
            genParams.ambientDayAmt = _tenkokuModule.ambientDayAmt;
            genParams.ambientNightAmt = _tenkokuModule.ambientNightAmt;

            // colorTypeIndex is exported as an int. It may lie outside 0..1 if it arrived through
            // a raw apply, because only the editor setter narrows it.
            genParams.useAmbient = _tenkokuModule.useAmbient;
            genParams.adjustOvercastAmbient = _tenkokuModule.adjustOvercastAmbient;
            genParams.colorTypeIndex = _tenkokuModule.colorTypeIndex;

            // Gradient fields are exported as shared references to the module's own instances.
            genParams.cloudGradient = _tenkokuModule.cloudGradient;
            genParams.cloudAmbGradient = _tenkokuModule.cloudAmbGradient;
            genParams.sunGradient = _tenkokuModule.sunGradient;
            genParams.horizGradient = _tenkokuModule.horizGradient;
            genParams.skyGradient = _tenkokuModule.skyGradient;
            genParams.ambColorGradient = _tenkokuModule.ambColorGradient;
            genParams.moonGradient = _tenkokuModule.moonGradient;
            genParams.ambDayGradient = _tenkokuModule.ambDayGradient;
            genParams.ambLightGradient = _tenkokuModule.ambLightGradient;

            // The sun values below are ints and floats copied by value. For each of them the
            // snapshot keeps the value read at this moment.
            genParams.sunTypeIndex = _tenkokuModule.sunTypeIndex;
            genParams.sunBright = _tenkokuModule.sunBright;
            genParams.sunSat = _tenkokuModule.sunSat;
            genParams.skyBrightness = _tenkokuModule.skyBrightness;
            genParams.mieAmount = _tenkokuModule.mieAmount;
            genParams.sunSize = _tenkokuModule.sunSize;
            // The moon settings mirror the sun ones, and the editor gives them the same ranges:
            // 0..5 for brightness, 0..1 for saturation, 0..2 for the mie amount and 0.005..0.1 for
            // size. nightBrightness is the exception, with a cap of 1 where skyBrightness has 5.
            genParams.moonTypeIndex = _tenkokuModule.moonTypeIndex;
            genParams.moonBright = _tenkokuModule.moonBright;
            genParams.moonSat = _tenkokuModule.moonSat;
            genParams.nightBrightness = _tenkokuModule.nightBrightness;
            genParams.mieMnAmount = _tenkokuModule.mieMnAmount;
            genParams.moonSize = _tenkokuModule.moonSize;
            genParams.moonPos = _tenkokuModule.moonPos;
            // starPos and galaxyPos below are angles that the editor clamps to 0..359, but they
            // are read here as stored, so an angle of 400 from a raw apply is exported as 400.
            genParams.starTypeIndex = _tenkokuModule.starTypeIndex;
            genParams.starIntensity = _tenkokuModule.starIntensity;
            genParams.planetIntensity = _tenkokuModule.planetIntensity;
            genParams.starPos = _tenkokuModule.starPos;

            genParams.auroraTypeIndex = _tenkokuModule.auroraTypeIndex;
            genParams.auroraLatitude = _tenkokuModule.auroraLatitude;
            genParams.auroraIntensity = _tenkokuModule.auroraIntensity;
            genParams.auroraSpeed = _tenkokuModule.auroraSpeed;
            genParams.galaxyTypeIndex = _tenkokuModule.galaxyTypeIndex;
            genParams.galaxyIntensity = _tenkokuModule.galaxyIntensity;
            genParams.galaxyPos = _tenkokuModule.galaxyPos;
            genParams.galaxyTexIndex = _tenkokuModule.galaxyTexIndex;
            // The atmosphere model index and the three density values are exported raw.
            // atmosphereDensity in particular may be below the editor floor of 0.5 if a file put
            // it there.
            genParams.atmosphereModelTypeIndex = _tenkokuModule.atmosphereModelTypeIndex;
            genParams.atmosphereDensity = _tenkokuModule.atmosphereDensity;
            genParams.horizonDensity = _tenkokuModule.horizonDensity;
            genParams.horizonDensityHeight = _tenkokuModule.horizonDensityHeight;

            // Fog settings are copied as one block. The three fog amounts that the editor limits
            // to 0..1 may lie outside that range here when a raw apply set them.
            genParams.enableFog = _tenkokuModule.enableFog;
            genParams.autoFog = _tenkokuModule.autoFog;
            genParams.fogAtmosphere = _tenkokuModule.fogAtmosphere;
            genParams.fogDistance = _tenkokuModule.fogDistance;
            genParams.fadeDistance = _tenkokuModule.fadeDistance;
            genParams.fogObscurance = _tenkokuModule.fogObscurance;
            genParams.fogDensity = _tenkokuModule.fogDensity;

            // Sun ray intensity and length are exported with their current values, even above the
            // editor cap of 1.
            genParams.useSunRays = _tenkokuModule.useSunRays;
            genParams.sunRayIntensity = _tenkokuModule.sunRayIntensity;
            genParams.sunRayLength = _tenkokuModule.sunRayLength;
            genParams.useSunFlare = _tenkokuModule.useSunFlare;

            // Each cloud cover amount is an independent float. No code in this class keeps them
            // summing to a total, so the export can hold every amount at 1 at once.
            genParams.weatherTypeIndex = _tenkokuModule.weatherTypeIndex;
            genParams.weather_cloudAltoStratusAmt = _tenkokuModule.weather_cloudAltoStratusAmt;
            genParams.weather_cloudCirrusAmt = _tenkokuModule.weather_cloudCirrusAmt;
            genParams.weather_cloudCumulusAmt = _tenkokuModule.weather_cloudCumulusAmt;
            genParams.weather_OvercastAmt = _tenkokuModule.weather_OvercastAmt;
            genParams.weather_OvercastDarkeningAmt = _tenkokuModule.weather_OvercastDarkeningAmt;

            genParams.weather_cloudScale = _tenkokuModule.weather_cloudScale;
            genParams.weather_cloudSpeed = _tenkokuModule.weather_cloudSpeed;

            // The precipitation and fog amounts follow. The editor limits weather_FogHeight to
            // 0..10000, the widest range among this class's float properties, but the value is
            // read unclamped here.
            genParams.weather_RainAmt = _tenkokuModule.weather_RainAmt;
            genParams.weather_SnowAmt = _tenkokuModule.weather_SnowAmt;
            genParams.weather_FogAmt = _tenkokuModule.weather_FogAmt;
            genParams.weather_FogHeight = _tenkokuModule.weather_FogHeight;

            // Wind amount and direction are exported as a pair. The direction is an angle that the
            // editor clamps to 0..359, in the same way as moonPos.
            genParams.weather_WindAmt = _tenkokuModule.weather_WindAmt;
            genParams.weather_WindDir = _tenkokuModule.weather_WindDir;

            // Temperature and humidity are plain floats. The 0..120 temperature range applies only
            // in the editor setter, so a negative temperature from a file load is exported as
            // negative.
            genParams.weather_temperature = _tenkokuModule.weather_temperature;
            genParams.weather_humidity = _tenkokuModule.weather_humidity;

            // Rainbow and lightning strength, direction and range are exported raw. The lightning
            // range may exceed the editor cap of 180.
            genParams.weather_rainbow = _tenkokuModule.weather_rainbow;
            genParams.weather_lightning = _tenkokuModule.weather_lightning;
            genParams.weather_lightningDir = _tenkokuModule.weather_lightningDir;
            genParams.weather_lightningRange = _tenkokuModule.weather_lightningRange;

            // weather_forceUpdate is exported like any other setting. A file saved while it is
            // true carries true, and applying that file sets it true again.
            genParams.weather_forceUpdate = _tenkokuModule.weather_forceUpdate;
            // The forecast and transition times are exported raw. A value of 0 can appear here
            // after a file load, although the editor setters would raise it to 0.01 and 0.001.
            genParams.weather_autoForecastTime = _tenkokuModule.weather_autoForecastTime;
            genParams.weather_TransitionTime = _tenkokuModule.weather_TransitionTime;

            // enableSoundFX and enableTimeAdjust are copied by value, just before the volume
            // block.
            genParams.enableSoundFX = _tenkokuModule.enableSoundFX;
            genParams.enableTimeAdjust = _tenkokuModule.enableTimeAdjust;

            // The volumes are copied unchanged. The editor caps each volume at 1, but a volume
            // above 1 written by a file load comes back out as is.
            genParams.overallVolume = _tenkokuModule.overallVolume;
            genParams.volumeWind = _tenkokuModule.volumeWind;
            genParams.volumeTurb1 = _tenkokuModule.volumeTurb1;
            genParams.volumeTurb2 = _tenkokuModule.volumeTurb2;
            genParams.volumeRain = _tenkokuModule.volumeRain;
            genParams.volumeThunder = _tenkokuModule.volumeThunder;

            genParams.volumeAmbDay = _tenkokuModule.volumeAmbDay;
            // The ambient sound curves are exported by reference. On load, any of them with zero
            // keys is skipped.
            genParams.curveAmbDay24 = _tenkokuModule.curveAmbDay24;
            genParams.curveAmbDayYR = _tenkokuModule.curveAmbDayYR;

            // The night sound settings mirror the day ones: a volume, then two curves exported by
            // reference in the same way.
            genParams.volumeAmbNight = _tenkokuModule.volumeAmbNight;
            genParams.curveAmbNight24 = _tenkokuModule.curveAmbNight24;
            genParams.curveAmbNightYR = _tenkokuModule.curveAmbNightYR;

            // The returned object holds no link to this control. Only its gradient, curve and
            // camera fields share instances with the module.
            return genParams;
        }

        /// <summary>
        /// Loads a settings file and applies it, possibly to a different module than the one this
        /// control currently holds. File.ReadAllText throws if the path is missing or unreadable,
        /// and nothing here catches it. Whatever LoadByJson returns is passed on without a null
        /// check.
        /// </summary>
        public void UpdateByJsonPath(string jsonPath, bool isLocal)
        {
            // The whole file is read and parsed before any module state is touched. A read or
            // parse failure therefore leaves the current module unchanged.
            WeatherSystemData genParams = WeatherSystemData.LoadByJson(File.ReadAllText(jsonPath));

            // When the file names the resource this control already drives, the settings go
            // straight onto the current module. Otherwise a module for that resource is opened
            // first.
            if (genParams.resourceGUID != _resGUID)
            {
                // isLocal selects how the other resource is reached. For a local load,
                // resourceGUID is treated as a file path, so the File.Exists test decides the path
                // taken.
                if(isLocal)
                {
                    // If no file exists at that path, the settings are applied to the module
                    // already held. UpdateWeatherSystem then overwrites _resGUID with the file's
                    // value, so this control afterwards reports a resource id that its module may
                    // not carry.
                    if (!File.Exists(genParams.resourceGUID))
                    {
                        // This direct call runs before UpdateByJsonPath returns, unlike the two
                        // branches that apply the data only when a callback runs.
                        UpdateWeatherSystem(genParams);
                    }
                    else
                    {
                        // The module is swapped inside the callback, before the settings are
                        // applied. Applying them first would write into the old module. Calls made
                        // on this control before the callback runs still reach the previous
                        // module.
                        WeatherSystemManager.OpenWeatherSystem(genParams.resourceGUID, (module) =>
                        {
                            // A failed load gives no module; the current one is kept as it is.
                            if (module == null)
                            {
                                // Returning here also leaves _resGUID, _curName and _curVersion
                                // untouched. The control keeps reporting the previous identity,
                                // and a retry with the same file takes this branch again.
                                return;
                            }
                            // Replacing the field re-targets every editor property below as well,
                            // because they all read and write through _tenkokuModule.
                            _tenkokuModule = module;
                            // The lambda captures genParams, so the callback applies the same
                            // parsed object whenever it runs, even if the caller has moved on.
                            UpdateWeatherSystem(genParams);
                        }, null);
                    }
                }
                else
                {
                    // Non-local resources use the OpenWeatherSystemNdr route, with the same
                    // swap-then-apply order as the local branch.
                    WeatherSystemManager.OpenWeatherSystemNdr(genParams.resourceGUID, (module) =>
                    {
                        // The null guard here works like the one in the local branch: with no
                        // module, the held module, the identity strings and every setting stay as
                        // they were.
                        if (module == null)
                        {
                            return;
                        }
                        _tenkokuModule = module;
                        // After this call _resGUID equals the id that was just opened. Loading the
                        // same file a second time therefore matches and takes the direct branch,
                        // without opening a module again.
                        UpdateWeatherSystem(genParams);
                    }, null);
                }
            }
            else
            {
                // A matching resource id needs no module swap.
                UpdateWeatherSystem(genParams);
            }

        }

        /// <summary>
        /// 更新天候系统配置
        /// </summary>
        public void UpdateWeatherSystem(WeatherSystemData genParams)
        {
            // A null argument is ignored silently, and the module keeps all of its current
            // settings.
            if (genParams != null)
            {
                // Name, version and resource id are stored on this control, not on the module.
                // They are what GetData reports back, so a later GetData returns the identity of
                // the last applied data.
                _curVersion = genParams.version;
                // From here on, the resource id comes from the data, not from the module. If the
                // data's id is null, _resGUID becomes null, and any later non-null id in
                // UpdateByJsonPath compares as different.
                _resGUID = genParams.resourceGUID;
                _curName = genParams.name;

                // Values are copied raw: none of the range clamps in the editor properties below
                // run here. For example, a month of 13 or a sunSize of 0.5 in a file reaches the
                // module unchanged.
                _tenkokuModule.currentYear = genParams.currentYear;
                // Year and month are written before day, in the order the currentDay setter needs,
                // although this path does not use that setter.
                _tenkokuModule.currentMonth = genParams.currentMonth;
                // The day is assigned directly, so the month-length cap that the currentDay setter
                // applies is not applied on this path.
                _tenkokuModule.currentDay = genParams.currentDay;

                // The time fields are written raw. An hour of 24 or a minute of 60 from a file is
                // stored unchanged, not clamped to 23 or 59.
                _tenkokuModule.currentHour = genParams.currentHour;
                _tenkokuModule.currentMinute = genParams.currentMinute;
                _tenkokuModule.currentSecond = genParams.currentSecond;

                // Latitude, longitude and offset are copied without the -90..90, -180..180 and
                // -14..14 clamps of the editor properties. A latitude of 100 from a file reaches
                // the module as 100.
                _tenkokuModule.setLatitude = genParams.setLatitude;
                _tenkokuModule.setLongitude = genParams.setLongitude;
                _tenkokuModule.setTZOffset = genParams.setTZOffset;
                _tenkokuModule.enableDST = genParams.enableDST;

                _tenkokuModule.autoTimeSync = genParams.autoTimeSync;
                _tenkokuModule.autoDateSync = genParams.autoDateSync;
                // autoTime is mirrored into useAutoTime, just as the autoTime property setter
                // does. The two module flags stay equal whichever path sets them. GetData reads
                // only autoTime.
                _tenkokuModule.autoTime = genParams.autoTime;
                _tenkokuModule.useAutoTime = genParams.autoTime;

                // timeCompression is written before the curve check, so it is updated even when
                // the curve after it is skipped.
                _tenkokuModule.timeCompression = genParams.timeCompression;
                // An empty curve, with zero keys, leaves the module's existing curve in place.
                // That lets a file omit a curve without blanking it. Reading length on a null
                // curve throws NullReferenceException, which stops the apply partway, with earlier
                // fields already written.
                if(genParams.timeCurves.length > 0)
                {
                    // AnimationCurve is a reference type, so the module now shares this curve
                    // object with genParams. Later edits to either one show in both.
                    _tenkokuModule.timeCurves = genParams.timeCurves;
                }

                // cameraTypeIndex is applied raw. A value such as 5, which the editor setter would
                // clamp to 1, reaches the module as 5.
                _tenkokuModule.cameraTypeIndex = genParams.cameraTypeIndex;
                // A Transform cannot come from file text on its own, so whatever reference the
                // data object holds, including null, replaces the module's camera.
                _tenkokuModule.manualCamera = genParams.manualCamera;

                // lightLayer has no range check on either path, so any int from the file is
                // stored.
                _tenkokuModule.lightLayer = genParams.lightLayer;

                // The ambient type and reflection probe settings are copied as they are. An
                // ambientTypeIndex outside 0..2 is not corrected here.
                _tenkokuModule.ambientTypeIndex = genParams.ambientTypeIndex;
                _tenkokuModule.enableProbe = genParams.enableProbe;
                _tenkokuModule.reflectionProbeFPS = genParams.reflectionProbeFPS;

                // Rotation and minimum height skip the 0..359 and 0..90 clamps. A minimumHeight of
                // -10 from a file stays -10.
                _tenkokuModule.setRotation = genParams.setRotation;
                _tenkokuModule.minimumHeight = genParams.minimumHeight;

                // These five flags are plain booleans, so they need no range check on either path.
                _tenkokuModule.allowMultiLights = genParams.allowMultiLights;
                _tenkokuModule.useAutoFX = genParams.useAutoFX;
                _tenkokuModule.disableMSA = genParams.disableMSA;
                _tenkokuModule.useTemporalAliasing = genParams.useTemporalAliasing;
                _tenkokuModule.useFSAliasing = genParams.useFSAliasing;

                // The cloud quality, frequency and detail values may arrive below the editor
                // floors of 0.25 and 0.1. They are written unchanged.
                _tenkokuModule.cloudLinkToTime = genParams.cloudLinkToTime;
                _tenkokuModule.useLegacyClouds = genParams.useLegacyClouds;
                _tenkokuModule.cloudQuality = genParams.cloudQuality;
                _tenkokuModule.cloudFreq = genParams.cloudFreq;
                _tenkokuModule.cloudDetail = genParams.cloudDetail;
                _tenkokuModule.precipQuality = genParams.precipQuality;

                // enableAutoAdvance and systemTime are written together. No code here recomputes
                // systemTime from the date and time fields written above, so the two can disagree
                // if the file has them disagree.
                _tenkokuModule.enableAutoAdvance = genParams.enableAutoAdvance;
                _tenkokuModule.systemTime = genParams.systemTime;

                // Gradients are reference types and are assigned by reference. The module and
                // genParams share the same Gradient instances after this step.
                _tenkokuModule.temperatureGradient = genParams.temperatureGradient;

                // Color32 is a struct, so each colour is copied by value.
                _tenkokuModule.colorOverlay = genParams.colorOverlay;
                _tenkokuModule.colorSky = genParams.colorSky;
                _tenkokuModule.colorSkyboxMie = genParams.colorSkyboxMie;
                _tenkokuModule.colorSkyboxGround = genParams.colorSkyboxGround;
                _tenkokuModule.colorFog = genParams.colorFog;
                _tenkokuModule.lightningColor = genParams.lightningColor;
                _tenkokuModule.moonHorizColor = genParams.moonHorizColor;
                _tenkokuModule.colorAmbient = genParams.colorAmbient;
                // The ambient amounts are written without the 0..5 and 0..25 caps, so a day amount
                // of 7 stays 7.
                _tenkokuModule.ambientDayAmt = genParams.ambientDayAmt;
                _tenkokuModule.ambientNightAmt = genParams.ambientNightAmt;

                // useAmbient and adjustOvercastAmbient are booleans. colorTypeIndex is written
                // raw, so a value outside 0..1 is kept.
                _tenkokuModule.useAmbient = genParams.useAmbient;
                _tenkokuModule.adjustOvercastAmbient = genParams.adjustOvercastAmbient;
                _tenkokuModule.colorTypeIndex = genParams.colorTypeIndex;

                // Every gradient below is shared by reference with genParams, the same as
                // temperatureGradient.
                _tenkokuModule.cloudGradient = genParams.cloudGradient;
                _tenkokuModule.cloudAmbGradient = genParams.cloudAmbGradient;
                _tenkokuModule.sunGradient = genParams.sunGradient;
                _tenkokuModule.horizGradient = genParams.horizGradient;
                _tenkokuModule.skyGradient = genParams.skyGradient;
                _tenkokuModule.ambColorGradient = genParams.ambColorGradient;
                _tenkokuModule.moonGradient = genParams.moonGradient;
                _tenkokuModule.ambDayGradient = genParams.ambDayGradient;
                _tenkokuModule.ambLightGradient = genParams.ambLightGradient;

                // The sun, moon and star values skip every clamp of their editor properties. For
                // example, a sunBright of 8 stays 8 here, where the setter would store 5.
                _tenkokuModule.sunTypeIndex = genParams.sunTypeIndex;
                _tenkokuModule.sunBright = genParams.sunBright;
                _tenkokuModule.sunSat = genParams.sunSat;
                _tenkokuModule.skyBrightness = genParams.skyBrightness;
                _tenkokuModule.mieAmount = genParams.mieAmount;
                _tenkokuModule.sunSize = genParams.sunSize;
                _tenkokuModule.moonTypeIndex = genParams.moonTypeIndex;
                _tenkokuModule.moonBright = genParams.moonBright;
                _tenkokuModule.moonSat = genParams.moonSat;
                _tenkokuModule.nightBrightness = genParams.nightBrightness;
                _tenkokuModule.mieMnAmount = genParams.mieMnAmount;
                _tenkokuModule.moonSize = genParams.moonSize;
                // moonPos and starPos are written as stored, so an angle of 360 is kept rather
                // than becoming 359.
                _tenkokuModule.moonPos = genParams.moonPos;
                _tenkokuModule.starTypeIndex = genParams.starTypeIndex;
                _tenkokuModule.starIntensity = genParams.starIntensity;
                _tenkokuModule.planetIntensity = genParams.planetIntensity;
                _tenkokuModule.starPos = genParams.starPos;

                // A negative auroraLatitude from a file is written as is, whereas the editor
                // setter would store 0.
                _tenkokuModule.auroraTypeIndex = genParams.auroraTypeIndex;
                _tenkokuModule.auroraLatitude = genParams.auroraLatitude;
                _tenkokuModule.auroraIntensity = genParams.auroraIntensity;
                _tenkokuModule.auroraSpeed = genParams.auroraSpeed;
                _tenkokuModule.galaxyTypeIndex = genParams.galaxyTypeIndex;
                _tenkokuModule.galaxyIntensity = genParams.galaxyIntensity;
                _tenkokuModule.galaxyPos = genParams.galaxyPos;
                _tenkokuModule.galaxyTexIndex = genParams.galaxyTexIndex;
                // An atmosphereDensity of 0 is written as 0, not raised to the editor floor of
                // 0.5.
                _tenkokuModule.atmosphereModelTypeIndex = genParams.atmosphereModelTypeIndex;
                _tenkokuModule.atmosphereDensity = genParams.atmosphereDensity;
                _tenkokuModule.horizonDensity = genParams.horizonDensity;
                _tenkokuModule.horizonDensityHeight = genParams.horizonDensityHeight;

                // The fog values are copied raw. fogAtmosphere and fogDistance are unclamped on
                // both paths, and the other three are unclamped only on this one.
                _tenkokuModule.enableFog = genParams.enableFog;
                _tenkokuModule.autoFog = genParams.autoFog;
                _tenkokuModule.fogAtmosphere = genParams.fogAtmosphere;
                _tenkokuModule.fogDistance = genParams.fogDistance;
                _tenkokuModule.fadeDistance = genParams.fadeDistance;
                _tenkokuModule.fogObscurance = genParams.fogObscurance;
                _tenkokuModule.fogDensity = genParams.fogDensity;

                // Sun ray intensity and length may exceed 1 on this path.
                _tenkokuModule.useSunRays = genParams.useSunRays;
                _tenkokuModule.sunRayIntensity = genParams.sunRayIntensity;
                _tenkokuModule.sunRayLength = genParams.sunRayLength;
                _tenkokuModule.useSunFlare = genParams.useSunFlare;

                // weatherTypeIndex and the cloud amounts are written raw. The amounts are not
                // normalised against one another.
                _tenkokuModule.weatherTypeIndex = genParams.weatherTypeIndex;
                _tenkokuModule.weather_cloudAltoStratusAmt = genParams.weather_cloudAltoStratusAmt;
                _tenkokuModule.weather_cloudCirrusAmt = genParams.weather_cloudCirrusAmt;
                _tenkokuModule.weather_cloudCumulusAmt = genParams.weather_cloudCumulusAmt;
                _tenkokuModule.weather_OvercastAmt = genParams.weather_OvercastAmt;
                _tenkokuModule.weather_OvercastDarkeningAmt = genParams.weather_OvercastDarkeningAmt;

                // On this path, cloud scale may exceed 20 and cloud speed may exceed 1.
                _tenkokuModule.weather_cloudScale = genParams.weather_cloudScale;
                _tenkokuModule.weather_cloudSpeed = genParams.weather_cloudSpeed;

                // The precipitation and fog amounts are copied raw. A weather_FogHeight of -5 from
                // a file stays -5.
                _tenkokuModule.weather_RainAmt = genParams.weather_RainAmt;
                _tenkokuModule.weather_SnowAmt = genParams.weather_SnowAmt;
                _tenkokuModule.weather_FogAmt = genParams.weather_FogAmt;
                _tenkokuModule.weather_FogHeight = genParams.weather_FogHeight;

                // The wind direction is copied as an angle without the 0..359 clamp.
                _tenkokuModule.weather_WindAmt = genParams.weather_WindAmt;
                _tenkokuModule.weather_WindDir = genParams.weather_WindDir;

                // A temperature below 0, which the editor would raise to 0, is kept here.
                _tenkokuModule.weather_temperature = genParams.weather_temperature;
                _tenkokuModule.weather_humidity = genParams.weather_humidity;

                // The rainbow and lightning values are copied raw, including the lightning range
                // that the editor caps at 180.
                _tenkokuModule.weather_rainbow = genParams.weather_rainbow;
                _tenkokuModule.weather_lightning = genParams.weather_lightning;
                _tenkokuModule.weather_lightningDir = genParams.weather_lightningDir;
                _tenkokuModule.weather_lightningRange = genParams.weather_lightningRange;

                // The file writes weather_forceUpdate like any other field, so a file saved while
                // it was true sets it true again on every apply.
                _tenkokuModule.weather_forceUpdate = genParams.weather_forceUpdate;
                // A forecast or transition time of 0 is written as 0. Only the editor setters
                // enforce the floors of 0.01 and 0.001.
                _tenkokuModule.weather_autoForecastTime = genParams.weather_autoForecastTime;
                _tenkokuModule.weather_TransitionTime = genParams.weather_TransitionTime;

                // The sound and time adjust flags are written before the volume block and are
                // independent of it.
                _tenkokuModule.enableSoundFX = genParams.enableSoundFX;
                _tenkokuModule.enableTimeAdjust = genParams.enableTimeAdjust;

                // The volumes are copied without the 0..1 cap, so 1.5 stays 1.5.
                _tenkokuModule.overallVolume = genParams.overallVolume;
                _tenkokuModule.volumeWind = genParams.volumeWind;
                _tenkokuModule.volumeTurb1 = genParams.volumeTurb1;
                _tenkokuModule.volumeTurb2 = genParams.volumeTurb2;
                _tenkokuModule.volumeRain = genParams.volumeRain;
                _tenkokuModule.volumeThunder = genParams.volumeThunder;

                // The four ambient sound curves follow the same rule as timeCurves: a curve with
                // zero keys keeps the module's own, and a null curve throws.
                _tenkokuModule.volumeAmbDay = genParams.volumeAmbDay;
                if (genParams.curveAmbDay24.length > 0)
                {
                    _tenkokuModule.curveAmbDay24 = genParams.curveAmbDay24;
                }
                // Each curve is checked on its own. A file with a keyed 24-hour curve and an empty
                // yearly curve replaces only the 24-hour curve.
                if (genParams.curveAmbDayYR.length > 0)
                {
                    _tenkokuModule.curveAmbDayYR = genParams.curveAmbDayYR;
                }

                // volumeAmbNight is written in every case, even when both night curves below are
                // skipped.
                _tenkokuModule.volumeAmbNight = genParams.volumeAmbNight;
                if (genParams.curveAmbNight24.length > 0)
                {
                    _tenkokuModule.curveAmbNight24 = genParams.curveAmbNight24;
                }
                if (genParams.curveAmbNightYR.length > 0)
                {
                    _tenkokuModule.curveAmbNightYR = genParams.curveAmbNightYR;
                }

                // The global shader float is set only after every field has been written, and only
                // when genParams is non-null. It is set to 1 on each apply. Unity shader globals
                // are shared by every material that reads the property.
                Shader.SetGlobalFloat("_cS", 1f);
            }
        }

        #region 编辑器使用的代码块（天工）
        /// <summary>
        /// Editor-facing properties. Every setter except those of the plain string properties
        /// writes straight to the live module. Numeric setters clamp to a closed range before
        /// writing. A NaN float fails both comparisons and is written unclamped.
        /// </summary>
        public int currentYear
        {
            // The getter returns the module's value, which may lie outside -20000..20000 if
            // UpdateWeatherSystem wrote it raw.
            get { return _tenkokuModule.currentYear; }
            set
            {
                //外部需要知道具体的范围设置
                if (value > 20000)
                {
                    // Clamping assigns to the setter's own value parameter, so only the stored
                    // result changes. The caller's variable keeps what it passed.
                    value = 20000;
                }
                else if (value < -20000)
                {
                    value = -20000;
                }
                // A year change does not re-clamp currentDay. A day set earlier is kept even if
                // RecalculateLeapYear would now report fewer days for the current month.
                _tenkokuModule.currentYear = value;
            }
        }
        public int currentMonth
        {
            get { return _tenkokuModule.currentMonth; }
            set
            {
                // For example, 0 becomes 1 and 13 becomes 12. The day is not re-checked against
                // the new month, so a day of 31 stays when the month is set to a shorter one.
                if (value > 12)
                {
                    value = 12;
                }
                else if (value < 1)
                {
                    value = 1;
                }
                // Writing the month leaves the day untouched. See the currentDay setter for the
                // order of assignments to use.
                _tenkokuModule.currentMonth = value;
            }
        }
        public int currentDay
        {
            get { return _tenkokuModule.currentDay; }
            set
            {
                // The day is clamped in two steps. First it is limited to 1..31, then to the month
                // length that RecalculateLeapYear reports for the module's current month and year.
                // Set year and month before day, otherwise the day is capped against the old
                // month.
                if (value > 31)
                {
                    value = 31;
                }
                else if (value < 1)
                {
                    value = 1;
                }
                // RecalculateLeapYear is called twice with the same arguments. For example, with a
                // value of 31 and a month that the call reports as 30 days long, 30 is stored.
                value = value > _tenkokuModule.RecalculateLeapYear(_tenkokuModule.currentMonth, _tenkokuModule.currentYear) ? _tenkokuModule.RecalculateLeapYear(_tenkokuModule.currentMonth, _tenkokuModule.currentYear) : value;
                // Of the date setters, only this one consults the module's calendar.
                // UpdateWeatherSystem and the other setters store their values without it.
                _tenkokuModule.currentDay = value;
            }
        }

        public int currentHour
        {
            get { return _tenkokuModule.currentHour; }
            set
            {
                // Hours are limited to 0..23, so 24 becomes 23 rather than wrapping to the next
                // day.
                if (value > 23)
                {
                    value = 23;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                // Writing the hour does not advance or roll back the day, even when the clamp
                // changes the value.
                _tenkokuModule.currentHour = value;
            }
        }

        public int currentMinute
        {
            get { return _tenkokuModule.currentMinute; }
            set
            {
                // Minutes are clamped and never carry, so 75 becomes 59 and the hour is unchanged.
                if (value > 59)
                {
                    value = 59;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                _tenkokuModule.currentMinute = value;
            }
        }

        public int currentSecond
        {
            get { return _tenkokuModule.currentSecond; }
            set
            {
                // Seconds are clamped the same way as minutes, and never carry into the minute.
                if (value > 59)
                {
                    value = 59;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                // The three time setters are independent, so assigning 23, 59 and 59 in any order
                // gives the same stored time.
                _tenkokuModule.currentSecond = value;
            }
        }

        public float setLatitude
        {
            get { return _tenkokuModule.setLatitude; }
            set
            {
                // Latitude is limited to -90..90 degrees, so 95 is stored as 90.
                if (value > 90.0F)
                {
                    value = 90.0F;
                }
                else if (value < -90.0F)
                {
                    value = -90.0F;
                }
                // Every clamped setter here follows one pattern: an upper check, then an else-if
                // lower check, then one write. Because each lower bound is below its upper bound,
                // a value can hit at most one branch.
                _tenkokuModule.setLatitude = value;
            }
        }

        public float setLongitude
        {
            get { return _tenkokuModule.setLongitude; }
            set
            {
                // Longitude is limited to -180..180. Values past the range are clamped, not
                // wrapped, so 190 becomes 180 instead of -170.
                if (value > 180.0F)
                {
                    value = 180.0F;
                }
                else if (value < -180.0F)
                {
                    value = -180.0F;
                }
                _tenkokuModule.setLongitude = value;
            }
        }

        public int setTZOffset
        {
            get { return _tenkokuModule.setTZOffset; }
            set
            {
                // The offset is a whole number of hours in -14..14. A fractional offset cannot be
                // expressed through this property.
                if (value > 14)
                {
                    value = 14;
                }
                else if (value < -14)
                {
                    value = -14;
                }
                _tenkokuModule.setTZOffset = value;
            }
        }

        public bool enableDST
        {
            get { return _tenkokuModule.enableDST; }
            set
            {
                // The boolean properties need no clamp and forward the value directly. Getter and
                // setter always target the module the field holds at the time of the call.
                _tenkokuModule.enableDST = value;
            }
        }

        public bool autoTimeSync
        {
            get { return _tenkokuModule.autoTimeSync; }
            set
            {
                _tenkokuModule.autoTimeSync = value;
            }
        }

        public bool autoDateSync
        {
            get { return _tenkokuModule.autoDateSync; }
            set
            {
                _tenkokuModule.autoDateSync = value;
            }
        }

        /// <summary>
        /// Both module flags are written together, matching UpdateWeatherSystem, so editor changes
        /// and loaded files leave them in the same state.
        /// </summary>
        public bool autoTime
        {
            get { return _tenkokuModule.autoTime; }
            set
            {
                _tenkokuModule.autoTime = value;
                _tenkokuModule.useAutoTime = value;
            }
        }

        public float timeCompression
        {
            get { return _tenkokuModule.timeCompression; }
            set
            {
                // timeCompression is forwarded unclamped, so zero or negative values reach the
                // module.
                _tenkokuModule.timeCompression = value;
            }
        }

        /// <summary>
        /// The curve is assigned by reference. This setter has no zero-key guard, unlike
        /// UpdateWeatherSystem, so an empty or null curve replaces the module's curve.
        /// </summary>
        public AnimationCurve timeCurves
        {
            get { return _tenkokuModule.timeCurves; }
            set
            {
                _tenkokuModule.timeCurves = value;
            }
        }

        public int cameraTypeIndex
        {
            get { return _tenkokuModule.cameraTypeIndex; }
            set
            {
                // Only indices 0 and 1 are accepted. For example, 5 becomes 1.
                if (value > 1)
                {
                    value = 1;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                _tenkokuModule.cameraTypeIndex = value;
            }
        }

        /// <summary>
        /// A null Transform is passed through unchanged.
        /// </summary>
        public Transform manualCamera
        {
            get { return _tenkokuModule.manualCamera; }
            set
            {
                _tenkokuModule.manualCamera = value;
            }
        }

        public int lightLayer
        {
            get { return _tenkokuModule.lightLayer; }
            set
            {
                // Any int is accepted, including a negative one, with no range check.
                _tenkokuModule.lightLayer = value;
            }
        }

        public int ambientTypeIndex
        {
            get { return _tenkokuModule.ambientTypeIndex; }
            set
            {
                // Indices are limited to 0..2.
                if (value > 2)
                {
                    value = 2;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                _tenkokuModule.ambientTypeIndex = value;
            }
        }

        public bool enableProbe
        {
            get { return _tenkokuModule.enableProbe; }
            set
            {
                _tenkokuModule.enableProbe = value;
            }
        }

        public float reflectionProbeFPS
        {
            get { return _tenkokuModule.reflectionProbeFPS; }
            set
            {
                // reflectionProbeFPS is forwarded unclamped, so 0 or a negative rate reaches the
                // module.
                _tenkokuModule.reflectionProbeFPS = value;
            }
        }

        public float setRotation
        {
            get { return _tenkokuModule.setRotation; }
            set
            {
                // Angles are clamped to 0..359, not wrapped. For example, 360 becomes 359 and -10
                // becomes 0. The same rule holds for every ...Pos and ...Dir angle below.
                if (value > 359.0F)
                {
                    value = 359.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.setRotation = value;
            }
        }
        public float minimumHeight
        {
            get { return _tenkokuModule.minimumHeight; }
            set
            {
                // The value is limited to 0..90, so a negative minimum becomes 0.
                if (value > 90.0F)
                {
                    value = 90.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.minimumHeight = value;
            }
        }

        public bool allowMultiLights
        {
            get { return _tenkokuModule.allowMultiLights; }
            set
            {
                _tenkokuModule.allowMultiLights = value;
            }
        }

        public bool useAutoFX
        {
            get { return _tenkokuModule.useAutoFX; }
            set
            {
                _tenkokuModule.useAutoFX = value;
            }
        }

        public bool disableMSA
        {
            get { return _tenkokuModule.disableMSA; }
            set
            {
                _tenkokuModule.disableMSA = value;
            }
        }

        public bool useTemporalAliasing
        {
            get { return _tenkokuModule.useTemporalAliasing; }
            set
            {
                _tenkokuModule.useTemporalAliasing = value;
            }
        }

        public bool useFSAliasing
        {
            get { return _tenkokuModule.useFSAliasing; }
            set
            {
                _tenkokuModule.useFSAliasing = value;
            }
        }

        public bool cloudLinkToTime
        {
            get { return _tenkokuModule.cloudLinkToTime; }
            set
            {
                _tenkokuModule.cloudLinkToTime = value;
            }
        }

        public bool useLegacyClouds
        {
            get { return _tenkokuModule.useLegacyClouds; }
            set
            {
                _tenkokuModule.useLegacyClouds = value;
            }
        }
        public float cloudQuality
        {
            get { return _tenkokuModule.cloudQuality; }
            set
            {
                // The lower bound is 0.25, not 0, so 0 becomes 0.25.
                if (value > 2.0F)
                {
                    value = 2.0F;
                }
                else if (value < 0.25F)
                {
                    value = 0.25F;
                }
                _tenkokuModule.cloudQuality = value;
            }
        }

        public float cloudFreq
        {
            get { return _tenkokuModule.cloudFreq; }
            set
            {
                // The range is 0.1..3, so 0 becomes 0.1.
                if (value > 3.0F)
                {
                    value = 3.0F;
                }
                else if (value < 0.1F)
                {
                    value = 0.1F;
                }
                _tenkokuModule.cloudFreq = value;
            }
        }
        public float cloudDetail
        {
            get { return _tenkokuModule.cloudDetail; }
            set
            {
                // The range is 0.1..3, the same as cloudFreq.
                if (value > 3.0F)
                {
                    value = 3.0F;
                }
                else if (value < 0.1F)
                {
                    value = 0.1F;
                }
                _tenkokuModule.cloudDetail = value;
            }
        }
        public float precipQuality
        {
            get { return _tenkokuModule.precipQuality; }
            set
            {
                // The lower bound is 0.01, so 0 becomes 0.01.
                if (value > 2.0F)
                {
                    value = 2.0F;
                }
                else if (value < 0.01F)
                {
                    value = 0.01F;
                }
                _tenkokuModule.precipQuality = value;
            }
        }

        public bool enableAutoAdvance
        {
            get { return _tenkokuModule.enableAutoAdvance; }
            set
            {
                _tenkokuModule.enableAutoAdvance = value;
            }
        }

        public float systemTime
        {
            get { return _tenkokuModule.systemTime; }
            set
            {
                // systemTime is forwarded unclamped and is independent of the date and time
                // setters above. Setting it does not change currentHour or the others through this
                // class.
                _tenkokuModule.systemTime = value;
            }
        }

        /// <summary>
        /// All Gradient properties here share the assigned instance with the module, not a copy of
        /// it.
        /// </summary>
        public Gradient temperatureGradient
        {
            get { return _tenkokuModule.temperatureGradient; }
            set
            {
                _tenkokuModule.temperatureGradient = value;
            }
        }

        public Color32 colorOverlay
        {
            // Reading a colour returns a copy of the struct. Changing a channel on that copy
            // without assigning it back leaves the module unchanged.
            get { return _tenkokuModule.colorOverlay; }
            set
            {
                // The colour is copied into the module, so later changes to the caller's variable
                // have no effect on the module.
                _tenkokuModule.colorOverlay = value;
            }
        }

        public Color32 colorSky
        {
            get { return _tenkokuModule.colorSky; }
            set
            {
                _tenkokuModule.colorSky = value;
            }
        }

        public Color32 colorSkyboxMie
        {
            get { return _tenkokuModule.colorSkyboxMie; }
            set
            {
                _tenkokuModule.colorSkyboxMie = value;
            }
        }

        public Color32 colorSkyboxGround
        {
            get { return _tenkokuModule.colorSkyboxGround; }
            set
            {
                _tenkokuModule.colorSkyboxGround = value;
            }
        }

        public Color32 colorFog
        {
            get { return _tenkokuModule.colorFog; }
            set
            {
                _tenkokuModule.colorFog = value;
            }
        }

        public Color32 lightningColor
        {
            get { return _tenkokuModule.lightningColor; }
            set
            {
                _tenkokuModule.lightningColor = value;
            }
        }

        public Color32 moonHorizColor
        {
            get { return _tenkokuModule.moonHorizColor; }
            set
            {
                _tenkokuModule.moonHorizColor = value;
            }
        }

        public Color32 colorAmbient
        {
            get { return _tenkokuModule.colorAmbient; }
            set
            {
                _tenkokuModule.colorAmbient = value;
            }
        }

        public float ambientDayAmt
        {
            get { return _tenkokuModule.ambientDayAmt; }
            set
            {
                // The day ambient amount is limited to 0..5.
                if (value > 5.0F)
                {
                    value = 5.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.ambientDayAmt = value;
            }
        }

        public float ambientNightAmt
        {
            get { return _tenkokuModule.ambientNightAmt; }
            set
            {
                // The night range tops out at 25, five times the day cap, so the two properties
                // are not interchangeable.
                if (value > 25.0F)
                {
                    value = 25.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.ambientNightAmt = value;
            }
        }

        public bool useAmbient
        {
            get { return _tenkokuModule.useAmbient; }
            set
            {
                _tenkokuModule.useAmbient = value;
            }
        }

        public bool adjustOvercastAmbient
        {
            get { return _tenkokuModule.adjustOvercastAmbient; }
            set
            {
                _tenkokuModule.adjustOvercastAmbient = value;
            }
        }

        public int colorTypeIndex
        {
            get { return _tenkokuModule.colorTypeIndex; }
            set
            {
                // Colour type indices are limited to 0 and 1, so 2 becomes 1 and -1 becomes 0.
                if (value > 1)
                {
                    value = 1;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                _tenkokuModule.colorTypeIndex = value;
            }
        }

        /// <summary>
        /// This auto-property and the other string properties below (galaxyTex, galaxyCubeTex,
        /// flare and the audio... ones) live only on this control. They never reach the module, and
        /// GetData and UpdateWeatherSystem do not carry them.
        /// </summary>
        public string colorRamp { get; set; }

        public Gradient cloudGradient
        {
            // The getter hands out the module's own gradient. Changing that gradient's keys
            // changes the module without any call to the setter.
            get { return _tenkokuModule.cloudGradient; }
            set
            {
                // A null gradient is forwarded unchanged. No property in this block checks for
                // null.
                _tenkokuModule.cloudGradient = value;
            }
        }

        public Gradient cloudAmbGradient
        {
            get { return _tenkokuModule.cloudAmbGradient; }
            set
            {
                _tenkokuModule.cloudAmbGradient = value;
            }
        }

        public Gradient sunGradient
        {
            get { return _tenkokuModule.sunGradient; }
            set
            {
                _tenkokuModule.sunGradient = value;
            }
        }

        public Gradient horizGradient
        {
            get { return _tenkokuModule.horizGradient; }
            set
            {
                _tenkokuModule.horizGradient = value;
            }
        }

        public Gradient skyGradient
        {
            get { return _tenkokuModule.skyGradient; }
            set
            {
                _tenkokuModule.skyGradient = value;
            }
        }

        public Gradient ambColorGradient
        {
            get { return _tenkokuModule.ambColorGradient; }
            set
            {
                _tenkokuModule.ambColorGradient = value;
            }
        }

        public Gradient moonGradient
        {
            get { return _tenkokuModule.moonGradient; }
            set
            {
                _tenkokuModule.moonGradient = value;
            }
        }

        public Gradient ambDayGradient
        {
            get { return _tenkokuModule.ambDayGradient; }
            set
            {
                _tenkokuModule.ambDayGradient = value;
            }
        }

        public Gradient ambLightGradient
        {
            get { return _tenkokuModule.ambLightGradient; }
            set
            {
                _tenkokuModule.ambLightGradient = value;
            }
        }

        public int sunTypeIndex
        {
            get { return _tenkokuModule.sunTypeIndex; }
            set
            {
                // Sun types are limited to 0..2.
                if (value > 2)
                {
                    value = 2;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                _tenkokuModule.sunTypeIndex = value;
            }
        }

        public float sunBright
        {
            get { return _tenkokuModule.sunBright; }
            set
            {
                // Sun brightness is limited to 0..5, so 6 becomes 5.
                if (value > 5.0F)
                {
                    value = 5.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.sunBright = value;
            }
        }

        public float sunSat
        {
            get { return _tenkokuModule.sunSat; }
            set
            {
                // Saturation is limited to 0..1, so 1.3 becomes 1.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.sunSat = value;
            }
        }

        public float skyBrightness
        {
            get { return _tenkokuModule.skyBrightness; }
            set
            {
                // Sky brightness uses the same 0..5 range as sunBright.
                if (value > 5.0F)
                {
                    value = 5.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.skyBrightness = value;
            }
        }

        public float mieAmount
        {
            get { return _tenkokuModule.mieAmount; }
            set
            {
                // mieAmount is limited to 0..2.
                if (value > 2.0F)
                {
                    value = 2.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.mieAmount = value;
            }
        }

        public float sunSize
        {
            get { return _tenkokuModule.sunSize; }
            set
            {
                // Size is limited to 0.005..0.1. For example, 0.2 becomes 0.1 and 0 becomes 0.005.
                if (value > 0.1F)
                {
                    value = 0.1F;
                }
                else if (value < 0.005F)
                {
                    value = 0.005F;
                }
                _tenkokuModule.sunSize = value;
            }
        }

        public int moonTypeIndex
        {
            get { return _tenkokuModule.moonTypeIndex; }
            set
            {
                // Moon types use the same 0..2 range as sun types.
                if (value > 2)
                {
                    value = 2;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                _tenkokuModule.moonTypeIndex = value;
            }
        }

        public float moonBright
        {
            get { return _tenkokuModule.moonBright; }
            set
            {
                // Moon brightness shares the 0..5 range of sunBright.
                if (value > 5.0F)
                {
                    value = 5.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.moonBright = value;
            }
        }

        public float moonSat
        {
            get { return _tenkokuModule.moonSat; }
            set
            {
                // Moon saturation shares the 0..1 range of sunSat.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.moonSat = value;
            }
        }

        public float nightBrightness
        {
            get { return _tenkokuModule.nightBrightness; }
            set
            {
                // Night brightness is capped at 1, lower than the day brightness cap of 5.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.nightBrightness = value;
            }
        }

        public float mieMnAmount
        {
            get { return _tenkokuModule.mieMnAmount; }
            set
            {
                // mieMnAmount uses the same 0..2 range as mieAmount.
                if (value > 2.0F)
                {
                    value = 2.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.mieMnAmount = value;
            }
        }

        public float moonSize
        {
            get { return _tenkokuModule.moonSize; }
            set
            {
                // The moon size uses the same 0.005..0.1 range as sunSize.
                if (value > 0.1F)
                {
                    value = 0.1F;
                }
                else if (value < 0.005F)
                {
                    value = 0.005F;
                }
                _tenkokuModule.moonSize = value;
            }
        }

        public float moonPos
        {
            get { return _tenkokuModule.moonPos; }
            set
            {
                if (value > 359.0F)
                {
                    value = 359.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.moonPos = value;
            }
        }

        public int starTypeIndex
        {
            get { return _tenkokuModule.starTypeIndex; }
            set
            {
                // Star types are limited to 0..2.
                if (value > 2)
                {
                    value = 2;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                _tenkokuModule.starTypeIndex = value;
            }
        }

        public float starIntensity
        {
            get { return _tenkokuModule.starIntensity; }
            set
            {
                // Star intensity is limited to 0..2, and planetIntensity below uses the same
                // range, so 2.5 becomes 2 for either.
                if (value > 2.0F)
                {
                    value = 2.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.starIntensity = value;
            }
        }

        public float planetIntensity
        {
            get { return _tenkokuModule.planetIntensity; }
            set
            {
                if (value > 2.0F)
                {
                    value = 2.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.planetIntensity = value;
            }
        }

        public float starPos
        {
            get { return _tenkokuModule.starPos; }
            set
            {
                if (value > 359.0F)
                {
                    value = 359.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.starPos = value;
            }
        }

        public int auroraTypeIndex
        {
            get { return _tenkokuModule.auroraTypeIndex; }
            set
            {
                // Only 0 and 1 are accepted.
                if (value > 1)
                {
                    value = 1;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                _tenkokuModule.auroraTypeIndex = value;
            }
        }

        public float auroraLatitude
        {
            get { return _tenkokuModule.auroraLatitude; }
            set
            {
                // Aurora latitude has no negative range, unlike setLatitude. -30 becomes 0.
                if (value > 90.0F)
                {
                    value = 90.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.auroraLatitude = value;
            }
        }

        public float auroraIntensity
        {
            get { return _tenkokuModule.auroraIntensity; }
            set
            {
                // Aurora intensity is limited to 0..1, half the range of auroraSpeed below.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.auroraIntensity = value;
            }
        }

        public float auroraSpeed
        {
            get { return _tenkokuModule.auroraSpeed; }
            set
            {
                if (value > 2.0F)
                {
                    value = 2.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.auroraSpeed = value;
            }
        }

        public int galaxyTypeIndex
        {
            get { return _tenkokuModule.galaxyTypeIndex; }
            set
            {
                // Galaxy types are limited to 0..2, in the same way as galaxyTexIndex.
                if (value > 2)
                {
                    value = 2;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                _tenkokuModule.galaxyTypeIndex = value;
            }
        }

        public float galaxyIntensity
        {
            get { return _tenkokuModule.galaxyIntensity; }
            set
            {
                // Galaxy intensity is limited to 0..2, the same range as starIntensity.
                if (value > 2.0F)
                {
                    value = 2.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.galaxyIntensity = value;
            }
        }

        public float galaxyPos
        {
            get { return _tenkokuModule.galaxyPos; }
            set
            {
                if (value > 359.0F)
                {
                    value = 359.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.galaxyPos = value;
            }
        }

        public int galaxyTexIndex
        {
            get { return _tenkokuModule.galaxyTexIndex; }
            set
            {
                // Texture indices are limited to 0..2.
                if (value > 2)
                {
                    value = 2;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                _tenkokuModule.galaxyTexIndex = value;
            }
        }

        public string galaxyTex { get; set; }

        public string galaxyCubeTex { get; set; }

        public int atmosphereModelTypeIndex
        {
            get { return _tenkokuModule.atmosphereModelTypeIndex; }
            set
            {
                // The atmosphere model accepts only 0 and 1, so 3 becomes 1.
                if (value > 1)
                {
                    value = 1;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                _tenkokuModule.atmosphereModelTypeIndex = value;
            }
        }

        public float atmosphereDensity
        {
            get { return _tenkokuModule.atmosphereDensity; }
            set
            {
                // Density is limited to 0.5..4, so 0 becomes 0.5.
                if (value > 4.0F)
                {
                    value = 4.0F;
                }
                else if (value < 0.5F)
                {
                    value = 0.5F;
                }
                _tenkokuModule.atmosphereDensity = value;
            }
        }

        public float horizonDensity
        {
            get { return _tenkokuModule.horizonDensity; }
            set
            {
                // Horizon density is limited to 0..6.
                if (value > 6.0F)
                {
                    value = 6.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.horizonDensity = value;
            }
        }

        public float horizonDensityHeight
        {
            get { return _tenkokuModule.horizonDensityHeight; }
            set
            {
                // Horizon density height is limited to 0..1, unlike the 0..6 range of
                // horizonDensity.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.horizonDensityHeight = value;
            }
        }

        public bool enableFog
        {
            get { return _tenkokuModule.enableFog; }
            set
            {
                _tenkokuModule.enableFog = value;
            }
        }

        public bool autoFog
        {
            get { return _tenkokuModule.autoFog; }
            set
            {
                _tenkokuModule.autoFog = value;
            }
        }

        /// <summary>
        /// fogAtmosphere and fogDistance are written unclamped, so any float reaches the module.
        /// </summary>
        public float fogAtmosphere
        {
            get { return _tenkokuModule.fogAtmosphere; }
            set
            {
                _tenkokuModule.fogAtmosphere = value;
            }
        }

        public float fogDistance
        {
            get { return _tenkokuModule.fogDistance; }
            set
            {
                _tenkokuModule.fogDistance = value;
            }
        }

        public float fadeDistance
        {
            get { return _tenkokuModule.fadeDistance; }
            set
            {
                // fadeDistance, fogObscurance and fogDensity are each limited to 0..1.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.fadeDistance = value;
            }
        }

        public float fogObscurance
        {
            get { return _tenkokuModule.fogObscurance; }
            set
            {
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.fogObscurance = value;
            }
        }

        public float fogDensity
        {
            get { return _tenkokuModule.fogDensity; }
            set
            {
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.fogDensity = value;
            }
        }

        public bool useSunRays
        {
            get { return _tenkokuModule.useSunRays; }
            set
            {
                _tenkokuModule.useSunRays = value;
            }
        }

        public float sunRayIntensity
        {
            get { return _tenkokuModule.sunRayIntensity; }
            set
            {
                // Ray intensity and length both clamp to 0..1, so 1.2 becomes 1.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.sunRayIntensity = value;
            }
        }

        public float sunRayLength
        {
            get { return _tenkokuModule.sunRayLength; }
            set
            {
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.sunRayLength = value;
            }
        }

        public bool useSunFlare
        {
            get { return _tenkokuModule.useSunFlare; }
            set
            {
                _tenkokuModule.useSunFlare = value;
            }
        }

        public string flare { get; set; }

        public int weatherTypeIndex
        {
            get { return _tenkokuModule.weatherTypeIndex; }
            set
            {
                // Weather types are limited to 0..2.
                if (value > 2)
                {
                    value = 2;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                _tenkokuModule.weatherTypeIndex = value;
            }
        }

        public float weather_cloudAltoStratusAmt
        {
            get { return _tenkokuModule.weather_cloudAltoStratusAmt; }
            set
            {
                // The cloud cover amounts are each limited to 0..1 and checked independently, so
                // all of them can be 1 at once.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_cloudAltoStratusAmt = value;
            }
        }

        public float weather_cloudCirrusAmt
        {
            get { return _tenkokuModule.weather_cloudCirrusAmt; }
            set
            {
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_cloudCirrusAmt = value;
            }
        }

        public float weather_cloudCumulusAmt
        {
            get { return _tenkokuModule.weather_cloudCumulusAmt; }
            set
            {
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_cloudCumulusAmt = value;
            }
        }

        public float weather_OvercastAmt
        {
            get { return _tenkokuModule.weather_OvercastAmt; }
            set
            {
                // Overcast and its darkening amount use the same 0..1 clamp.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_OvercastAmt = value;
            }
        }

        public float weather_OvercastDarkeningAmt
        {
            get { return _tenkokuModule.weather_OvercastDarkeningAmt; }
            set
            {
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_OvercastDarkeningAmt = value;
            }
        }

        public float weather_cloudScale
        {
            get { return _tenkokuModule.weather_cloudScale; }
            // Scale is limited to 0..20, a wider range than the other 0..1 weather amounts.
            set
            {
                if (value > 20.0F)
                {
                    value = 20.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_cloudScale = value;
            }
        }

        public float weather_cloudSpeed
        {
            get { return _tenkokuModule.weather_cloudSpeed; }
            set
            {
                // Cloud speed keeps the 0..1 range, not the 0..20 range of cloud scale.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_cloudSpeed = value;
            }
        }

        public float weather_RainAmt
        {
            get { return _tenkokuModule.weather_RainAmt; }
            set
            {
                // Rain, snow and fog amounts are each limited to 0..1, so rain and snow can both
                // be 1.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_RainAmt = value;
            }
        }

        public float weather_SnowAmt
        {
            get { return _tenkokuModule.weather_SnowAmt; }
            set
            {
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_SnowAmt = value;
            }
        }

        public float weather_FogAmt
        {
            get { return _tenkokuModule.weather_FogAmt; }
            set
            {
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_FogAmt = value;
            }
        }

        public float weather_FogHeight
        {
            get { return _tenkokuModule.weather_FogHeight; }
            set
            {
                // Fog height is limited to 0..10000, so -5 becomes 0.
                if (value > 10000)
                {
                    // The int literal converts to float, so the stored cap is 10000.0F.
                    value = 10000;
                }
                else if (value < 0)
                {
                    value = 0;
                }
                _tenkokuModule.weather_FogHeight = value;
            }
        }

        public float weather_WindAmt
        {
            get { return _tenkokuModule.weather_WindAmt; }
            set
            {
                // Wind amount is limited to 0..1.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_WindAmt = value;
            }
        }

        public float weather_WindDir
        {
            get { return _tenkokuModule.weather_WindDir; }
            set
            {
                if (value > 359.0F)
                {
                    value = 359.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_WindDir = value;
            }
        }

        public float weather_temperature
        {
            get { return _tenkokuModule.weather_temperature; }
            set
            {
                // Temperature is limited to 0..120. Negative values are clamped to 0.
                if (value > 120.0F)
                {
                    value = 120.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_temperature = value;
            }
        }
        public float weather_humidity
        {
            get { return _tenkokuModule.weather_humidity; }
            set
            {
                // Humidity is limited to 0..1.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_humidity = value;
            }
        }

        public float weather_rainbow
        {
            get { return _tenkokuModule.weather_rainbow; }
            set
            {
                // Rainbow strength is limited to 0..1.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_rainbow = value;
            }
        }

        public float weather_lightning
        {
            get { return _tenkokuModule.weather_lightning; }
            set
            {
                // Lightning strength is limited to 0..1.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_lightning = value;
            }
        }

        public float weather_lightningDir
        {
            get { return _tenkokuModule.weather_lightningDir; }
            set
            {
                if (value > 359.0F)
                {
                    value = 359.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_lightningDir = value;
            }
        }

        public float weather_lightningRange
        {
            get { return _tenkokuModule.weather_lightningRange; }
            set
            {
                // The lightning range is limited to 0..180. Its direction uses the 0..359 angle
                // clamp instead.
                if (value > 180.0F)
                {
                    value = 180.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.weather_lightningRange = value;
            }
        }

        public bool weather_forceUpdate
        {
            get { return _tenkokuModule.weather_forceUpdate; }
            set
            {
                // weather_forceUpdate is forwarded as set. No code in this class resets it
                // afterwards.
                _tenkokuModule.weather_forceUpdate = value;
            }
        }

        public float weather_autoForecastTime
        {
            get { return _tenkokuModule.weather_autoForecastTime; }
            set
            {
                // The lower bound is 0.01, so a forecast time of 0 is stored as 0.01.
                if (value > 120.0F)
                {
                    // For example, 150 becomes 120.
                    value = 120.0F;
                }
                else if (value < 0.01F)
                {
                    value = 0.01F;
                }
                _tenkokuModule.weather_autoForecastTime = value;
            }
        }

        public float weather_TransitionTime
        {
            get { return _tenkokuModule.weather_TransitionTime; }
            set
            {
                // The lower bound is 0.001, so 0 becomes 0.001. The upper bound is 60.
                if (value > 60.0F)
                {
                    value = 60.0F;
                }
                else if (value < 0.001F)
                {
                    value = 0.001F;
                }
                _tenkokuModule.weather_TransitionTime = value;
            }
        }

        public bool enableSoundFX
        {
            get { return _tenkokuModule.enableSoundFX; }
            set
            {
                _tenkokuModule.enableSoundFX = value;
            }
        }

        public bool enableTimeAdjust
        {
            get { return _tenkokuModule.enableTimeAdjust; }
            set
            {
                _tenkokuModule.enableTimeAdjust = value;
            }
        }

        public float overallVolume
        {
            get { return _tenkokuModule.overallVolume; }
            set
            {
                // Every volume is limited to 0..1. For example, 1.5 becomes 1.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.overallVolume = value;
            }
        }

        public float volumeWind
        {
            get { return _tenkokuModule.volumeWind; }
            set
            {
                // Wind volume uses the overallVolume range. No code here multiplies it by
                // overallVolume.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.volumeWind = value;
            }
        }

        public string audioWind { get; set; }

        public float volumeTurb1
        {
            get { return _tenkokuModule.volumeTurb1; }
            set
            {
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.volumeTurb1 = value;
            }
        }

        public string audioTurb1 { get; set; }

        public float volumeTurb2
        {
            get { return _tenkokuModule.volumeTurb2; }
            set
            {
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.volumeTurb2 = value;
            }
        }

        public string audioTurb2 { get; set; }

        public float volumeRain
        {
            get { return _tenkokuModule.volumeRain; }
            set
            {
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.volumeRain = value;
            }
        }

        public string audioRain { get; set; }

        public float volumeThunder
        {
            get { return _tenkokuModule.volumeThunder; }
            set
            {
                // Thunder volume is clamped on its own. It has no paired audio string property,
                // unlike wind, the two turbulence sounds, rain and the ambient sounds.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.volumeThunder = value;
            }
        }

        public float volumeAmbDay
        {
            get { return _tenkokuModule.volumeAmbDay; }
            set
            {
                // The day ambient volume is stored apart from its two curves, so setting it does
                // not touch curveAmbDay24 or curveAmbDayYR.
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.volumeAmbDay = value;
            }
        }

        public string audioAmbDay { get; set; }

        /// <summary>
        /// Sound curves set here bypass the zero-key check used when loading data. An empty curve
        /// replaces the module's.
        /// </summary>
        public AnimationCurve curveAmbDay24
        {
            get { return _tenkokuModule.curveAmbDay24; }
            set
            {
                _tenkokuModule.curveAmbDay24 = value;
            }
        }

        public AnimationCurve curveAmbDayYR
        {
            get { return _tenkokuModule.curveAmbDayYR; }
            set
            {
                // The yearly curve is shared by reference, like the 24-hour one.
                _tenkokuModule.curveAmbDayYR = value;
            }
        }

        public float volumeAmbNight
        {
            get { return _tenkokuModule.volumeAmbNight; }
            set
            {
                if (value > 1.0F)
                {
                    value = 1.0F;
                }
                else if (value < 0.0F)
                {
                    value = 0.0F;
                }
                _tenkokuModule.volumeAmbNight = value;
            }
        }

        public string audioAmbNight { get; set; }

        public AnimationCurve curveAmbNight24
        {
            get { return _tenkokuModule.curveAmbNight24; }
            set
            {
                _tenkokuModule.curveAmbNight24 = value;
            }
        }

        public AnimationCurve curveAmbNightYR
        {
            get { return _tenkokuModule.curveAmbNightYR; }
            set
            {
                // The getter returns the module's live curve, so editing its keys changes the
                // module directly.
                _tenkokuModule.curveAmbNightYR = value;
            }
        }

        #endregion

    }

}

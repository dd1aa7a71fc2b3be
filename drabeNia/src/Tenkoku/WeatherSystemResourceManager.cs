/*
 * Turns a WeatherSystemResourceData into a running Tenkoku sky object. LoadAsset tears down any
 * previous instance and has WeatherSystemResourceLoader fill a Resource. On success,
 * CheckLoadFinish instantiates the cached prefab, and CombieGameObject adds and configures Tenkoku
 * components on its named children from the cached assets. One frame later, LoadFinish clones the
 * configured object, applies weather data and hands the TenkokuModule to the caller. _tenkokuObj
 * and _resCache carry state between these steps, and UnloadAsset removes the object and the camera
 * effect components again.
 */
using System;
using System.Collections;
using drabeNia.Common;
using Tenkoku.Core;
using quadario.Weather.Tenkoku;
using Tenkoku.Effects;
using UnityEngine;
using Object = UnityEngine.Object;

namespace drabeNia.Tenkoku
{
    public class WeatherSystemResourceManager
    {
        /// <summary>
        /// Supplied once by the constructor and reused for every load.
        /// </summary>
        private readonly WeatherSystemResourceLoader _resLoader;
        /// <summary>
        /// The live sky object. CheckLoadFinish sets it, LoadFinish replaces it with its clone, and
        /// UnloadAsset destroys it; UnloadAsset returns early while it is null.
        /// </summary>
        private GameObject _tenkokuObj = null;
        private WeatherSystemResourceData _resourceData = null;
        /// <summary>
        /// Holds the Resource from the last successful load. The initial empty instance is replaced
        /// only on success, so a failed load leaves the previous value.
        /// </summary>
        private Resource _resCache = new Resource();
        /// <summary>
        /// Copied into WeatherSystemData.resourceGUID in LoadFinish. No code in this class assigns
        /// it another value.
        /// </summary>
        private string _guid = "";

        public WeatherSystemResourceManager(WeatherSystemResourceLoader resLoader)
        {
            _resLoader = resLoader;
        }

        /// <summary>
        /// Returns the data passed to the most recent LoadAsset call, or null before the first one.
        /// </summary>
        public WeatherSystemResourceData GetResourceData()
        {
            return _resourceData;
        }

        /// <summary>
        /// The order matters. The previous object and camera effects are removed before the new
        /// data is stored, and SaveDefaultData runs before the loader starts. The loader's count is
        /// returned unchanged.
        /// </summary>
        internal int LoadAsset(WeatherSystemResourceData resourceData, Action<TenkokuModule> loadFinish)
        {
            UnloadAsset();
            _resourceData = resourceData;
            Collocation.Instance.SaveDefaultData();
            return _resLoader.LoadResource(_resourceData, cache =>
            {
                // A failed load gives no cache; the caller gets a null module.
                if (cache == null)
                {
                    loadFinish?.Invoke(null);
                    return;
                }
                _resCache = cache;
                CheckLoadFinish(loadFinish);
            });
        }

        // --------------------------
        // category:加载完成检测
        // --------------------------
        private void CheckLoadFinish(Action<TenkokuModule> loadFinish)
        {
            // The prefab is instantiated only when no object is currently held; otherwise the held
            // object is configured again.
            if (_tenkokuObj == null)
                _tenkokuObj = Object.Instantiate(_resCache.tenkoku);
            
            // Configuration happens before the coroutine clones the object, so the clone starts
            // with these settings.
            CombieGameObject();

            // CoroutineHelper.Start runs LoadFinish, which waits one frame before cloning and
            // calling back.
            CoroutineHelper.Start(LoadFinish(loadFinish));
        }

        private void CombieGameObject()
        {
            // Returns without configuring anything when there is no instance.
            if (_tenkokuObj == null) return;

            // The object is deactivated first so that Unity does not run Awake or OnEnable on the
            // components added below. Those run at SetActive(true) at the end, once their fields
            // are filled.
            _tenkokuObj.SetActive(false);
            _tenkokuObj.AddComponent<TenkokuCalculations>();
            // The module gets the same six audio clips as TenkokuGlobalSound below, plus the ramp,
            // flare and star-map assets.
            var tenkokuModule = _tenkokuObj.AddComponent<TenkokuModule>();
            tenkokuModule.audioWind = _resCache.windAmbient;
            tenkokuModule.audioTurb1 = _resCache.windHigh;
            tenkokuModule.audioTurb2 = _resCache.windLow;
            tenkokuModule.audioRain = _resCache.rain;
            tenkokuModule.audioAmbDay = _resCache.dayAmbient;
            tenkokuModule.audioAmbNight = _resCache.nightAmbient;
            tenkokuModule.colorRamp = _resCache.masterRamp;
            tenkokuModule.flareObject = _resCache.flare;
            tenkokuModule.galaxyTex = _resCache.starMap;
            // Built on the module's transform; each string key below selects a child object under
            // it.
            UIBind uiBind = new UIBind(tenkokuModule.transform);

            TenkokuGlobalSound tenkokuGlobalSound =
                uiBind.GetGameObject("AMBIENT_SOUNDS").AddComponent<TenkokuGlobalSound>();
            tenkokuGlobalSound.audioWind = _resCache.windAmbient;
            tenkokuGlobalSound.audioTurb1 = _resCache.windHigh;
            tenkokuGlobalSound.audioTurb2 = _resCache.windLow;
            tenkokuGlobalSound.audioRain = _resCache.rain;
            tenkokuGlobalSound.audioAmbDay = _resCache.dayAmbient;
            tenkokuGlobalSound.audioAmbNight = _resCache.nightAmbient;

            TenkokuLightningFX tenkokuLightningFx =
                uiBind.GetGameObject("fxLightning").AddComponent<TenkokuLightningFX>();
            // Creates five empty slots; no objects are placed in them here.
            tenkokuLightningFx.thunderObjects = new GameObject[5];
            // The three thunder arrays are taken as the Resource holds them; a thunder list with
            // no paths leaves that array unallocated.
            tenkokuLightningFx.audioThunderNear = _resCache.thunderClose;

            tenkokuLightningFx.audioThunderDist = _resCache.thunderDistant;

            tenkokuLightningFx.audioThunderMed = _resCache.thunderMedium;

            // Each planet child gets its own handler with a fixed visibility, colour, size and a
            // zero offset. The key passed to GetGameObject, together with planetName, decides
            // which planet a handler serves; the variable name does not. Uranus is the only
            // handler given planetReset false.
            var particlePlanetHandler =
                uiBind.GetGameObject("planetSaturn").AddComponent<ParticlePlanetHandler>();
            particlePlanetHandler.planetReset = true;
            particlePlanetHandler.planetName = "saturn";
            particlePlanetHandler.planetVis = 0.32f;
            particlePlanetHandler.planetColor = new Color32(254, 184, 0, 71);
            particlePlanetHandler.planetSize = 0.3f;
            particlePlanetHandler.planetOffset = Vector3.zero;

            var particlePlanetHandlerStar =
                uiBind.GetGameObject("planetVenus").AddComponent<ParticlePlanetHandler>();
            particlePlanetHandlerStar.planetReset = true;
            particlePlanetHandlerStar.planetName = "venus";
            particlePlanetHandlerStar.planetVis = 0.32f;
            particlePlanetHandlerStar.planetColor = new Color32(82, 197, 255, 254);
            particlePlanetHandlerStar.planetSize = 0.35f;
            particlePlanetHandlerStar.planetOffset = Vector3.zero;

            var particlePlanetHandlerVenus =
                uiBind.GetGameObject("planetMercury").AddComponent<ParticlePlanetHandler>();
            particlePlanetHandlerVenus.planetReset = true;
            particlePlanetHandlerVenus.planetName = "mecury";
            particlePlanetHandlerVenus.planetVis = 0.32f;
            particlePlanetHandlerVenus.planetColor = new Color32(254, 67, 36, 58);
            particlePlanetHandlerVenus.planetSize = 0.2f;
            particlePlanetHandlerVenus.planetOffset = Vector3.zero;

            var particlePlanetHandlerMercury =
                uiBind.GetGameObject("planetUranus").AddComponent<ParticlePlanetHandler>();
            particlePlanetHandlerMercury.planetReset = false;
            particlePlanetHandlerMercury.planetName = "uranus";
            particlePlanetHandlerMercury.planetVis = 0.32f;
            particlePlanetHandlerMercury.planetColor = new Color32(12, 146, 173, 62);
            particlePlanetHandlerMercury.planetSize = 0.2f;
            particlePlanetHandlerMercury.planetOffset = Vector3.zero;

            var particlePlanetHandlerMars =
                uiBind.GetGameObject("planetJupiter").AddComponent<ParticlePlanetHandler>();
            particlePlanetHandlerMars.planetReset = true;
            particlePlanetHandlerMars.planetName = "jupiter";
            particlePlanetHandlerMars.planetVis = 0.32f;
            particlePlanetHandlerMars.planetColor = new Color32(254, 156, 82, 197);
            particlePlanetHandlerMars.planetSize = 0.25f;
            particlePlanetHandlerMars.planetOffset = Vector3.zero;

            var particlePlanetHandlerJupiter =
                uiBind.GetGameObject("planetNeptune").AddComponent<ParticlePlanetHandler>();
            particlePlanetHandlerJupiter.planetReset = true;
            particlePlanetHandlerJupiter.planetName = "neptune";
            particlePlanetHandlerJupiter.planetVis = 0.32f;
            particlePlanetHandlerJupiter.planetColor = new Color32(0, 44, 254, 30);
            particlePlanetHandlerJupiter.planetSize = 0.18f;
            particlePlanetHandlerJupiter.planetOffset = Vector3.zero;
            var particlePlanetHandlerNeptune =
                uiBind.GetGameObject("planetMars").AddComponent<ParticlePlanetHandler>();
            particlePlanetHandlerNeptune.planetReset = true;
            particlePlanetHandlerNeptune.planetName = "mars";
            particlePlanetHandlerNeptune.planetVis = 0.32f;
            particlePlanetHandlerNeptune.planetColor = new Color32(254, 53, 24, 143);
            particlePlanetHandlerNeptune.planetSize = 0.24f;
            particlePlanetHandlerNeptune.planetOffset = Vector3.zero;

            // The starfield reads its data from the star text asset in the Resource; all its
            // numeric settings are fixed here.
            var particleStarfieldHandler =
                uiBind.GetGameObject("StarRenderSystem").AddComponent<ParticleStarfieldHandler>();
            particleStarfieldHandler.starReset = true;
            particleStarfieldHandler.numParticles = 9110;
            particleStarfieldHandler.baseSize = 2;
            particleStarfieldHandler.setSize = 12.5f;
            particleStarfieldHandler.constellationSize = 1f;
            particleStarfieldHandler.starBrightness = new Color32(196, 232, 254, 255);
            particleStarfieldHandler.offset = Vector3.zero;
            particleStarfieldHandler.starDistance = 5000;
            particleStarfieldHandler.fileData = _resCache.starData;
            // The blur material is built from resCache.blur, so it depends on the blur shader
            // having been loaded.
            var tenkokuSkyBlur = uiBind.GetGameObject("Tenkoku_SkyFog").AddComponent<TenkokuSkyBlur>();
            tenkokuSkyBlur.downSample = 2;
            tenkokuSkyBlur.blurSpread = 1.0f;
            tenkokuSkyBlur.blurShader = _resCache.blur;
            tenkokuSkyBlur.material = new Material(tenkokuSkyBlur.blurShader);

            // Each camera's existing target texture is passed to its camera tools: Tenkoku_Sky is
            // given the skybox type and Tenkoku_SkyFog the sky type.
            var TenkokuSky = uiBind.GetGameObject("Tenkoku_Sky");
            var tenkokuCameraTools = TenkokuSky.AddComponent<TenkokuCameraTools>();
            var targetRenderTexture = TenkokuSky.GetComponent<Camera>().targetTexture;
            tenkokuCameraTools.renderTexDiff = targetRenderTexture;
            tenkokuCameraTools.cameraType = TenkokuCameraTools.tenCamToolType.skybox;

            var tenkukoSkyFog = uiBind.GetGameObject("Tenkoku_SkyFog");
            var skyFogCameraTools = tenkukoSkyFog.AddComponent<TenkokuCameraTools>();
            var _targetRenderTexture = tenkukoSkyFog.GetComponent<Camera>().targetTexture;
            skyFogCameraTools.renderTexDiff = _targetRenderTexture;
            skyFogCameraTools.cameraType = TenkokuCameraTools.tenCamToolType.sky;

            // The lookup is cleared and rebuilt from the same root after the components above were
            // added. Several library fields below ask for those added types, such as
            // TenkokuGlobalSound on AMBIENT_SOUNDS and TenkokuSkyBlur on Tenkoku_SkyFog.
            uiBind.dic.Clear();
            uiBind.InitPrefabUI(tenkokuModule.transform);

            // TenkokuLib receives the two skybox materials and references fetched by key and
            // component type. One key can serve several fields: planetSaturn, for example, yields
            // a handler, a renderer and a transform.
            var library =
                uiBind.GetGameObject("Tenkoku_Library").AddComponent<TenkokuLib>();
            library.skyMaterialElek = _resCache.skyboxElek;
            library.skyMaterialLegacy = _resCache.skyboxLegacy;
            library.tenkokuWindObject = uiBind.GetComponent<WindZone>("Tenkoku_WindZone");
            library.tenkokuWindTrans = uiBind.GetComponent<Transform>("Tenkoku_WindZone");
            library.tenkokuReflectionObject = uiBind.GetComponent<ReflectionProbe>("Tenkoku_ReflectionProbe");

            library.worldlightObject = uiBind.GetComponent<Transform>("LIGHT_World");
            library.sunlightObject = uiBind.GetComponent<Transform>("LIGHT_Sun");
            library.sunSphereObject = uiBind.GetComponent<Transform>("SkySphereSun");
            library.sunObject = uiBind.GetComponent<Transform>("Sun");
            library.eclipseObject = uiBind.GetComponent<Transform>("sun_solareclipsefx");
            library.moonSphereObject = uiBind.GetComponent<Transform>("SkySphereMoon");
            library.moonObject = uiBind.GetComponent<Transform>("Moon");
            library.moonlightObject = uiBind.GetComponent<Transform>("LIGHT_Moon");
            library.skyObject = uiBind.GetComponent<Transform>("SkySphere");
            library.starfieldObject = uiBind.GetComponent<Transform>("SkySphereStar");
            library.starGalaxyObject = uiBind.GetComponent<Transform>("SkySphereGalaxy");
            library.starRenderSystem = uiBind.GetComponent<ParticleStarfieldHandler>("StarRenderSystem");
            library.starParticleSystem = uiBind.GetComponent<ParticleSystemRenderer>("StarRenderSystem");
            library.planetObjMars = uiBind.GetComponent<ParticlePlanetHandler>("planetMars");
            library.planetObjMercury = uiBind.GetComponent<ParticlePlanetHandler>("planetMercury");
            library.planetObjVenus = uiBind.GetComponent<ParticlePlanetHandler>("planetVenus");
            library.planetObjJupiter = uiBind.GetComponent<ParticlePlanetHandler>("planetJupiter");
            library.planetObjSaturn = uiBind.GetComponent<ParticlePlanetHandler>("planetSaturn");
            library.planetObjUranus = uiBind.GetComponent<ParticlePlanetHandler>("planetUranus");
            library.planetObjNeptune = uiBind.GetComponent<ParticlePlanetHandler>("planetNeptune");
            library.planetRendererSaturn = uiBind.GetComponent<ParticleSystemRenderer>("planetSaturn");
            library.planetRendererJupiter = uiBind.GetComponent<ParticleSystemRenderer>("planetJupiter");
            library.planetRendererNeptune = uiBind.GetComponent<ParticleSystemRenderer>("planetNeptune");
            library.planetRendererUranus = uiBind.GetComponent<ParticleSystemRenderer>("planetUranus");
            library.planetRendererMercury = uiBind.GetComponent<ParticleSystemRenderer>("planetMercury");
            library.planetRendererVenus = uiBind.GetComponent<ParticleSystemRenderer>("planetVenus");
            library.planetRendererMars = uiBind.GetComponent<ParticleSystemRenderer>("planetMars");
            library.planetTransSaturn = uiBind.GetComponent<Transform>("planetSaturn");
            library.planetTransJupiter = uiBind.GetComponent<Transform>("planetJupiter");
            library.planetTransNeptune = uiBind.GetComponent<Transform>("planetNeptune");
            library.planetTransUranus = uiBind.GetComponent<Transform>("planetUranus");
            library.planetTransMercury = uiBind.GetComponent<Transform>("planetMercury");
            library.planetTransVenus = uiBind.GetComponent<Transform>("planetVenus");
            library.planetTransMars = uiBind.GetComponent<Transform>("planetMars");

            library.nightSkyLightObject = uiBind.GetComponent<Transform>("LIGHT_NightSky");
            library.fillLightObject = uiBind.GetComponent<Transform>("LIGHT_NightFill");
            library.ambientSoundObject = uiBind.GetComponent<TenkokuGlobalSound>("AMBIENT_SOUNDS");
            library.rainSystem = uiBind.GetComponent<ParticleSystem>("fxRain");
            library.rainFogSystem = uiBind.GetComponent<ParticleSystem>("fxRainFog");
            library.rainSplashSystem = uiBind.GetComponent<ParticleSystem>("fxRainSplash");
            library.snowSystem = uiBind.GetComponent<ParticleSystem>("fxSnow");
            library.fogSystem = uiBind.GetComponent<ParticleSystem>("fxFog");
            library.auroraObjectTransform = uiBind.GetComponent<Transform>("fxAuroraSphere");
            library.renderObjectAurora = uiBind.GetComponent<MeshRenderer>("fxAuroraSphere");
            library.lightObjectFill = uiBind.GetComponent<Light>("LIGHT_NightFill");
            library.lightObjectNight = uiBind.GetComponent<Light>("LIGHT_NightSky");
            library.lightObjectWorld = uiBind.GetComponent<Light>("LIGHT_World");
            library.renderObjectMoon = uiBind.GetComponent<MeshRenderer>("Moon");
            library.renderObjectGalaxy = uiBind.GetComponent<MeshRenderer>("SkySphereGalaxy");
            library.renderObjectRain = uiBind.GetComponent<ParticleSystemRenderer>("fxRain");
            library.renderObjectRainSplash = uiBind.GetComponent<ParticleSystemRenderer>("fxRainSplash");
            library.renderObjectRainFog = uiBind.GetComponent<ParticleSystemRenderer>("fxRainFog");
            library.renderObjectFog = uiBind.GetComponent<ParticleSystemRenderer>("fxFog");
            library.renderObjectSnow = uiBind.GetComponent<ParticleSystemRenderer>("fxSnow");
            library.particleObjectRainFog = uiBind.GetComponent<ParticleSystem>("fxRainFog");
            library.particleObjectRainSplash = uiBind.GetComponent<ParticleSystem>("fxRainSplash");
            library.particleObjectFog = uiBind.GetComponent<ParticleSystem>("fxFog");
            library.cloudPlaneObject = uiBind.GetComponent<Transform>("fxCloudPlane");
            library.renderObjectCloudPlane = uiBind.GetComponent<MeshRenderer>("fxCloudPlane");
            library.cloudSphereObject = uiBind.GetComponent<Transform>("fxCloudSphere");
            library.renderObjectCloudSphere = uiBind.GetComponent<MeshRenderer>("fxCloudSphere");
            library.lightningLight = uiBind.GetComponent<Light>("LIGHT_Lightning");
            library.lightningTrans = uiBind.GetComponent<Transform>("LIGHT_Lightning");
            library.lightningLine = uiBind.GetComponent<LineRenderer>("fxLightningRenderer");
            library.lightningLineTrans = uiBind.GetComponent<Transform>("fxLightningRenderer");
            library.fogCameraCam = uiBind.GetComponent<Camera>("Tenkoku_SkyFog");
            library.fogCameraBlur = uiBind.GetComponent<TenkokuSkyBlur>("Tenkoku_SkyFog");

            // Reactivation lets the added components start with their fields already assigned.
            _tenkokuObj.SetActive(true);
        }

        private IEnumerator LoadFinish(Action<TenkokuModule> loadFinish)
        {
            // Yielding null resumes this coroutine in the next frame.
            yield return null;
            // The configured object is cloned and the field now points at the clone; the first
            // configured instance is destroyed once the clone exists.
            var configuredObj = _tenkokuObj;
            _tenkokuObj = GameObject.Instantiate(_tenkokuObj);
            Object.Destroy(configuredObj);
            var tenkokuModule = _tenkokuObj.GetComponent<TenkokuModule>();
            // If the clone has no TenkokuModule, neither the weather update nor loadFinish runs,
            // so the caller is never called back.
            if (tenkokuModule != null)
            {
                // A WeatherSystemControl wraps the new module and applies a fresh
                // WeatherSystemData carrying _guid before the caller receives the module. Neither
                // the control nor the data is kept afterwards.
                var weatherControl = new WeatherSystemControl(tenkokuModule);
                var data = new WeatherSystemData();
                data.resourceGUID = _guid;
                weatherControl.UpdateWeatherSystem(data);
                loadFinish?.Invoke(tenkokuModule);
                weatherControl = null;
                data = null;
            }
        }

        /// <summary>
        /// Does nothing when no object is held. Otherwise it removes from Camera.main the four
        /// effect components whose shaders the loader publishes to static fields, then destroys the
        /// sky object and calls ReSetData. Without a main camera, the component removal is skipped.
        /// </summary>
        public void UnloadAsset()
        {
            if (_tenkokuObj == null) return;
            // Any exception in these steps is caught and discarded. The method then returns
            // normally, and the remaining steps in the block are skipped.
            try
            {
                var camera = Camera.main;
                if (camera != null)
                {
                    Object.Destroy(camera.GetComponent<Tenkoku_TemporalReprojection>());
                    Object.Destroy(camera.GetComponent<TenkokuSkyFog>());
                    Object.Destroy(camera.GetComponent<TenkokuSunShafts>());
                    Object.Destroy(camera.GetComponent<Tenkoku_VelocityBuffer>());
                }

                Object.Destroy(_tenkokuObj);
                Collocation.Instance.ReSetData();
            }
            catch (Exception)
            {
            }
        }
    }
}

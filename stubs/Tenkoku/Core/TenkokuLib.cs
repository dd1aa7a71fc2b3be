// Stand-in for the Tenkoku dynamic sky (Tenkoku.Core): the library of the sky's scene objects, as wired by the project.
using UnityEngine;
using Tenkoku.Effects;

namespace Tenkoku.Core
{
    public class TenkokuLib : MonoBehaviour
    {
        public Material skyMaterialElek;
        public Material skyMaterialLegacy;
        public WindZone tenkokuWindObject;
        public Transform tenkokuWindTrans;
        public ReflectionProbe tenkokuReflectionObject;
        public Transform worldlightObject;
        public Transform sunlightObject;
        public Transform sunSphereObject;
        public Transform sunObject;
        public Transform eclipseObject;
        public Transform moonSphereObject;
        public Transform moonObject;
        public Transform moonlightObject;
        public Transform skyObject;
        public Transform starfieldObject;
        public Transform starGalaxyObject;
        public ParticleStarfieldHandler starRenderSystem;
        public ParticleSystemRenderer starParticleSystem;
        public ParticlePlanetHandler planetObjMars;
        public ParticlePlanetHandler planetObjMercury;
        public ParticlePlanetHandler planetObjVenus;
        public ParticlePlanetHandler planetObjJupiter;
        public ParticlePlanetHandler planetObjSaturn;
        public ParticlePlanetHandler planetObjUranus;
        public ParticlePlanetHandler planetObjNeptune;
        public ParticleSystemRenderer planetRendererSaturn;
        public ParticleSystemRenderer planetRendererJupiter;
        public ParticleSystemRenderer planetRendererNeptune;
        public ParticleSystemRenderer planetRendererUranus;
        public ParticleSystemRenderer planetRendererMercury;
        public ParticleSystemRenderer planetRendererVenus;
        public ParticleSystemRenderer planetRendererMars;
        public Transform planetTransSaturn;
        public Transform planetTransJupiter;
        public Transform planetTransNeptune;
        public Transform planetTransUranus;
        public Transform planetTransMercury;
        public Transform planetTransVenus;
        public Transform planetTransMars;
        public Transform nightSkyLightObject;
        public Transform fillLightObject;
        public TenkokuGlobalSound ambientSoundObject;
        public ParticleSystem rainSystem;
        public ParticleSystem rainFogSystem;
        public ParticleSystem rainSplashSystem;
        public ParticleSystem snowSystem;
        public ParticleSystem fogSystem;
        public Transform auroraObjectTransform;
        public MeshRenderer renderObjectAurora;
        public Light lightObjectFill;
        public Light lightObjectNight;
        public Light lightObjectWorld;
        public MeshRenderer renderObjectMoon;
        public MeshRenderer renderObjectGalaxy;
        public ParticleSystemRenderer renderObjectRain;
        public ParticleSystemRenderer renderObjectRainSplash;
        public ParticleSystemRenderer renderObjectRainFog;
        public ParticleSystemRenderer renderObjectFog;
        public ParticleSystemRenderer renderObjectSnow;
        public ParticleSystem particleObjectRainFog;
        public ParticleSystem particleObjectRainSplash;
        public ParticleSystem particleObjectFog;
        public Transform cloudPlaneObject;
        public MeshRenderer renderObjectCloudPlane;
        public Transform cloudSphereObject;
        public MeshRenderer renderObjectCloudSphere;
        public Light lightningLight;
        public Transform lightningTrans;
        public LineRenderer lightningLine;
        public Transform lightningLineTrans;
        public Camera fogCameraCam;
        public TenkokuSkyBlur fogCameraBlur;
    }
}

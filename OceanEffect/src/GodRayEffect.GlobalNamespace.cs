/*
 * Aims god-ray particles along a sun direction, once, in Start. The direction is sun.forward, or
 * straight down when no sun is set. It is written into the velocity-over-lifetime x, y and z, and
 * into the renderer material's _LightDir with w set to 1. Later sun rotation is not picked up.
 */
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(ParticleSystem))]
public class GodRayEffect : MonoBehaviour
{
    public ParticleSystem particleSys;
    public Transform sun;

    // Start is called before the first frame update
    void Start()
    {
        particleSys = GetComponent<ParticleSystem>();
        if (particleSys == null)
        {
            Debug.LogWarning("miss ParticleSystem");
        }

        Vector3 sunDir = Vector3.down;
        if (sun != null)
        {
            sunDir = sun.forward;
        }

        // The module is a handle, so assigning its fields changes the particle system directly.
        var velOff = particleSys.velocityOverLifetime;
        velOff.x = sunDir.x;
        velOff.y = sunDir.y;
        velOff.z = sunDir.z;

        var pr = GetComponent<ParticleSystemRenderer>();
        if (pr == null)
        {
            Debug.LogWarning("miss ParticleSystemRenderer");
            return;
        }
        // Renderer.material hands back a per-renderer material instance, so _LightDir affects only
        // this emitter.
        Material mat = pr.material;
        if (mat == null)
        {
            Debug.LogWarning("miss Particle Material");
            return;
        }
        mat.SetVector("_LightDir", new Vector4(sunDir.x, sunDir.y, sunDir.z, 1));
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

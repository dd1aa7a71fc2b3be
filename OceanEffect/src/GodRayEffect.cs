/*
 * Points god-ray particles along the sun's forward direction, or down without a sun, in Start
 * only. The direction sets the velocity-over-lifetime components. It also sets the renderer
 * material's _LightDir with w set to 1.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace OceanEffect
{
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

        // The module is a handle into the particle system, so these assignments apply directly.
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
        // Reading Renderer.material creates a per-renderer instance, so other emitters sharing the
        // material are untouched.
        Material mat = pr.material;
        if (mat == null)
        {
            Debug.LogWarning("miss Particle Material");
            return;
        }
        mat.SetVector("_LightDir", new Vector4(sunDir.x, sunDir.y, sunDir.z, 1));
    }
}
}

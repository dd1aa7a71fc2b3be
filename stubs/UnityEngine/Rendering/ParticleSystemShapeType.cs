// Stand-in for Unity's engine (UnityEngine.dll): particle emitter shapes
namespace UnityEngine
{
    public enum ParticleSystemShapeType
    {
        Sphere = 0,
        Cone = 4,
        Box = 5
    }
}

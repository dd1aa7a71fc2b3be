// Stand-in for Unity's engine (UnityEngine.dll): a particle system whose modules keep the values set on them (nothing is simulated).
namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        MinMaxCurve m_Rate, m_VelocityX, m_VelocityY, m_VelocityZ;
        ParticleSystemShapeType m_ShapeType = ParticleSystemShapeType.Cone;
        Vector3 m_ShapeScale = Vector3.one;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public ShapeModule shape { get { return new ShapeModule(this); } }

        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(this); } }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        // Modules are handles onto their system, as in Unity.
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve rateOverTime { get { return system.m_Rate; } set { system.m_Rate = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system) { this.system = system; }

            public ParticleSystemShapeType shapeType { get { return system.m_ShapeType; } set { system.m_ShapeType = value; } }

            public Vector3 scale { get { return system.m_ShapeScale; } set { system.m_ShapeScale = value; } }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem system;

            internal VelocityOverLifetimeModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve x { get { return system.m_VelocityX; } set { system.m_VelocityX = value; } }

            public MinMaxCurve y { get { return system.m_VelocityY; } set { system.m_VelocityY = value; } }

            public MinMaxCurve z { get { return system.m_VelocityZ; } set { system.m_VelocityZ = value; } }
        }
    }
}

using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Engine
{
    public class CausticsWaveTests
    {
        [Fact]
        public void StartTakesThePositionThenEachUpdateSwingsIt()
        {
            EngineLoop.Reset();
            EngineLoop.FixedStep = 0.5f;
            var wave = new GameObject("caustics").AddComponent<CausticsWave>();
            wave.transform.position = new Vector3(1f, 2f, 3f);

            EngineLoop.Frame();   // time 0.5: PingPong(0.5, 2) - 1 = -0.5, times Dis 5
            Assert.Equal(-1.5f, wave.transform.position.x, 4);
            Assert.Equal(359.5f, wave.transform.eulerAngles.y, 3);

            EngineLoop.Frames(2); // time 1.0 adds 0, time 1.5 adds 2.5
            Assert.Equal(new Vector3(1f, 2f, 3f), wave.transform.position);
            Assert.Equal(0f, wave.transform.forward.x, 4);
            EngineLoop.FixedStep = 0f;
        }
    }
}

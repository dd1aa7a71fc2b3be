using PriviZo.ThreeDChart;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Tweening
{
    public class LoopMoveTests
    {
        [Fact]
        public void SwingsUpAndBackOnTheLoopAndDisableRestoresTheStart()
        {
            EngineLoop.Reset();
            EngineLoop.FixedStep = 0.25f;
            var go = new GameObject("chart column");
            go.transform.localPosition = new Vector3(1f, 2f, 3f);
            go.AddComponent<LoopMove>();   // one unit up in 1 s, OutQuad, yoyo for ever

            EngineLoop.Frames(2);          // 0.5 s: OutQuad(0.5) = 0.75
            Assert.Equal(2.75f, go.transform.localPosition.y, 4);
            EngineLoop.Frames(3);          // 1.25 s: a quarter of the way back, OutQuad(0.75) = 0.9375
            Assert.Equal(2.9375f, go.transform.localPosition.y, 4);

            go.SetActive(false);           // Kill(true): completed, then OnKill puts it back
            EngineLoop.Frames(2);
            Assert.Equal(new Vector3(1f, 2f, 3f), go.transform.localPosition);
            EngineLoop.FixedStep = 0f;
        }
    }
}

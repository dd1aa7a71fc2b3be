using System;
using System.Collections.Generic;
using System.Threading;
using LordeMex;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Core
{
    public class LoomTests
    {
        [Fact]
        public void WorkQueuedFromAnotherThreadRunsOnTheFrameLoopAtMostFiveAFrame()
        {
            EngineLoop.Reset();
            // As AppManager.OnApplicationStart sets it up.
            Loom.ConcurrentActionCount = 5;
            Loom _ = Loom.Current;
            // Work that earlier tests' threads left queued runs first, so it takes none of this test's slots.
            EngineLoop.Frames(3);
            int mainThread = Thread.CurrentThread.ManagedThreadId;
            List<int> ranOn = new List<int>();
            Action dropped = () => ranOn.Add(-1);

            Thread worker = new Thread(() =>
            {
                for (int i = 0; i < 7; i++)
                    Loom.QueueOnMainThread(() => ranOn.Add(Thread.CurrentThread.ManagedThreadId));
                Loom.QueueOnMainThread(dropped);
            });
            worker.Start();
            worker.Join();
            Loom.DequeueOnMainThread(dropped);
            Assert.Empty(ranOn);

            EngineLoop.Frame();
            Assert.Equal(5, ranOn.Count);
            EngineLoop.Frames(2);
            Assert.Equal(7, ranOn.Count);
            Assert.All(ranOn, id => Assert.Equal(mainThread, id));
            Loom.ConcurrentActionCount = int.MaxValue;
        }
    }
}

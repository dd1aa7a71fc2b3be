using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PriviZo.Snapshot;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Core
{
    public class SnapshotTaskTests
    {
        private readonly List<string> completed = new List<string>();

        private void OnCompleted(object sender, SnapshotEventArgs e)
        {
            completed.Add(string.Format("{0} {1}x{2}", e.Target, e.Texture.width, e.Texture.height));
        }

        [Fact]
        public void QueuedSnapshotsRunOneAfterAnotherOnTheFrameLoop()
        {
            EngineLoop.Reset();
            SnapshotManager.Instance.OnSnapshotCompeleted += OnCompleted;
            CameraInfo info = new CameraInfo();

            SnapshotManager.Instance.SnapshotTarget("first", info, 8, 4);
            SnapshotManager.Instance.SnapshotTarget("second", info, 6, 2);
            SnapshotManager.Instance.SnapshotTarget("first", info, 8, 4); // merged into the queued one
            Assert.Empty(completed);

            EngineLoop.Frames(2); // the first task's two end-of-frame waits
            Assert.Equal(new[] { "first 8x4" }, completed);
            EngineLoop.Frames(2); // its Finished started the second
            Assert.Equal(new[] { "first 8x4", "second 6x2" }, completed);
            EngineLoop.Frames(3);
            Assert.Equal(2, completed.Count);
            SnapshotManager.Instance.OnSnapshotCompeleted -= OnCompleted;
        }

        [Fact]
        public void StoppedSnapshotNeverCompletesAndTheNextStarts()
        {
            EngineLoop.Reset();
            SnapshotManager.Instance.OnSnapshotCompeleted += OnCompleted;
            CameraInfo info = new CameraInfo();
            SnapshotManager.Instance.SnapshotTarget("stopped", info, 2, 2);
            SnapshotManager.Instance.SnapshotTarget("next", info, 2, 2);

            SnapshotManager.Instance.StopCaptureSnapshot("stopped");
            EngineLoop.Frames(4);

            Assert.Equal(new[] { "next 2x2" }, completed);
            SnapshotManager.Instance.OnSnapshotCompeleted -= OnCompleted;
        }

        private class Listener
        {
            public static int Calls;

            public void OnCompleted(object sender, SnapshotEventArgs e)
            {
                Calls++;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SubscribeAndForget()
        {
            SnapshotManager.Instance.OnSnapshotCompeleted += new Listener().OnCompleted;
        }

        [Fact]
        public void SnapshotEventsDoNotKeepACollectedListenerAlive()
        {
            EngineLoop.Reset();
            Listener.Calls = 0;
            SubscribeAndForget();
            GC.Collect();
            GC.WaitForPendingFinalizers();

            SnapshotManager.Instance.SnapshotGameObjectImmediately(new GameObject("target"), new CameraInfo(), 2, 2);

            Assert.Equal(0, Listener.Calls);
        }
    }
}

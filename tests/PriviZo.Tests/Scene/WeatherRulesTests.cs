using System;
using System.Collections.Generic;
using System.IO;
using drabeNia.Common;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Scene
{
    public class WeatherRulesTests
    {
        [Fact]
        public void SequenceRunsStepsInOrderAndAFailureEndsIt()
        {
            var done = new List<string>();
            AsyncResult end = null;
            var sequence = new AsyncSequence(result => end = result);
            sequence.Add(() => done.Add("a"));
            sequence.Add(cb => { done.Add("b"); cb(AsyncResult.GetFailed("b failed")); });
            sequence.Add(() => done.Add("c"));
            sequence.Do();

            Assert.Equal(new[] { "a", "b" }, done);
            Assert.False(end.IsSuccess);
            Assert.Equal("b failed", end.ErrorMsg);
            Assert.Equal(1, sequence.count);
        }

        [Fact]
        public void SpawnStartsAllStepsAndCompletesOnceWithTheFirstFailure()
        {
            var callbacks = new List<Action<AsyncResult>>();
            var ends = new List<AsyncResult>();
            var spawn = new AsyncSpawn(ends.Add);
            for (int i = 0; i < 3; i++)
                spawn.Add(cb => callbacks.Add(cb));
            spawn.Do();
            Assert.Equal(3, callbacks.Count);

            callbacks[0](AsyncResult.Success);
            Assert.Empty(ends);
            callbacks[2](AsyncResult.GetFailed("third"));
            callbacks[1](AsyncResult.Success);
            Assert.Equal("third", Assert.Single(ends).ErrorMsg);

            var all = new List<AsyncResult>();
            var ok = new AsyncSpawn(all.Add);
            ok.Add(cb => cb(AsyncResult.Success));
            ok.Add(cb => cb(AsyncResult.Success));
            ok.Do();
            Assert.True(Assert.Single(all).IsSuccess);
        }

        [Fact]
        public void CacheReadsATextOnceForWaitingAndLaterRequests()
        {
            EngineLoop.Reset();
            string root = Path.Combine(Path.GetTempPath(), "assetcache-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "sky"), "{\"prefab\":{}}");
            var cache = new AssetCacheManager(new LocalLoader(), new LocalPathFinder(root));
            var texts = new List<object>();

            // A weather config (LOAD_CONF_JSON) is read as text, and the guid's extension is kept by the finder.
            cache.Load(ResType.LOAD_CONF_JSON, "sky", texts.Add);
            cache.Load(ResType.TextAsset, "sky", texts.Add);
            Assert.True(EngineLoop.RunUntil(() => texts.Count == 2, 5f));
            File.Delete(Path.Combine(root, "sky"));
            cache.Load(ResType.TextAsset, "sky", texts.Add);
            cache.Load(ResType.TextAsset, "", texts.Add);

            Assert.Equal(new object[] { "{\"prefab\":{}}", "{\"prefab\":{}}", "{\"prefab\":{}}", null }, texts);

            // After ClearCache the file is read again: now it is gone, and null comes back.
            cache.ClearCache();
            object missing = "unset";
            cache.Load(ResType.TextAsset, "sky", text => missing = text);
            Assert.True(EngineLoop.RunUntil(() => missing == null, 5f));
        }

        [Fact]
        public void ABundleWithoutThePrefabIsAnsweredEachTimeItIsAskedFor()
        {
            EngineLoop.Reset();
            string root = Path.Combine(Path.GetTempPath(), "assetcache-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "sky.ab"), "{\"bundle\":\"sky\",\"assets\":[{\"name\":\"Sky\",\"type\":\"Material\"}]}");
            var cache = new AssetCacheManager(new LocalLoader(), new LocalPathFinder(root));
            var answers = new List<object>();

            cache.Load(ResType.GameObject, "sky.ab", answers.Add);
            Assert.True(EngineLoop.RunUntil(() => answers.Count == 1, 5f));
            cache.Load(ResType.GameObject, "sky.ab", answers.Add);
            Assert.True(EngineLoop.RunUntil(() => answers.Count == 2, 5f));
            Assert.Equal(new object[] { null, null }, answers);
        }
    }
}

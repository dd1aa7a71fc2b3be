using System;
using System.IO;
using ResTransfer;
using ResTransfer.Common.RequestInterface;
using ResTransfer.FileCache;
using ResTransfer.HttpClient.QUANONEXHttpClient;
using Xunit;

namespace PriviZo.Tests.Res
{
    // The upload side's file cache (ResTransferCache/ResCache.db under the root the shell gives it). Each start
    // runs in a fresh application domain, as each start of the program is a fresh process: its singletons open
    // the cache once.
    public class ResTransferCacheTests
    {
        private static void SaveAndMove()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            ResTransferCompontent.Instance.Init((string)domain.GetData("root"));
            FileCacheMgr.Instance.SaveFileCache("row-1", "res-1", "cache/file/old.png");
            FileCacheClient.Instance.UpdateCache("row-1", "cache/file/new.png", "2");
            FileCacheMgr.Instance.Close();
        }

        private static void FindAfterRestart()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            ResTransferCompontent.Instance.Init((string)domain.GetData("root"));
            domain.SetData("path", FileCacheMgr.Instance.GetFilePathByResourceId("res-1"));
            FileCacheMgr.Instance.Close();
        }

        private static AppDomain Run(string root, CrossAppDomainDelegate start)
        {
            AppDomain domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
            domain.SetData("root", root);
            domain.DoCallBack(start);
            return domain;
        }

        [Fact]
        public void UpdatedPathIsStoredAndFoundAfterRestart()
        {
            string root = Path.Combine(Path.GetTempPath(), "restransfer-" + Guid.NewGuid().ToString("N")) + "/";
            Run(root, SaveAndMove);
            Assert.Equal("cache/file/new.png", (string)Run(root, FindAfterRestart).GetData("path"));
        }

        // The upload side's body for the resource service carries its file locations with the service's prefix; the
        // resource's own data, used after the upload, keeps the locations that the files are found at.
        [Fact]
        public void TheBodyForTheServiceLeavesTheResourceLocationsUnprefixed()
        {
            var data = new ResourceInfoData { ResourceID = "res-1", title = "cube" };
            data.techInfoData["source"] = new TechInfoItem { location = "cs/res/cube.zip" };

            ResInforBody body = ResourceApi.Instance.ChangeToResInfoBody(data);

            Assert.Equal("${ref-path}cs/res/cube.zip", body.tech_info["source"].location);
            Assert.Equal("cs/res/cube.zip", ResourceApi.Instance.GetEnableFilePath(data, "PC", "source"));
        }
    }
}

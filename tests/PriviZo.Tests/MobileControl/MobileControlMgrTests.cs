using System;
using System.IO;
using System.Linq;
using PriviZo.MobileControl;
using PriviZo.Tests.Network;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.MobileControl
{
    public class MobileControlMgrTests
    {
        [Fact]
        public void InitSignsInStartsTheSdkAndTheProgramTalksToThePhoneThroughIt()
        {
            string config = Path.Combine(Path.GetTempPath(), "mobile-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(config, "MobileReceFile", "Cache"));
            int start = MobileSdkRecords.Count;
            MoRecvCmdOper received = null;
            using (var signIn = new SignInFixture())
            {
                signIn.Server.Accounts["demo.user@mail.example"] = new[] { "<password>", "u-2001" };
                MobileControlMgr mgr = MobileControlMgr.Instance;
                mgr.Init(new IntPtr(0x2040), config);
                // The sign-in gets a minute: late in a full run, the started programs' domains still hold their background work.
                Assert.True(EngineLoop.RunUntil(() => MobileSdkRecords.Since(start).Any(l => l.Contains("pptinfo")), 60f));

                MobileSdkMgr.Instance.OnRecvOperAction = oper => received = oper;
                GC.Collect();
                GC.WaitForPendingFinalizers();
                MobileSdkRecords.MobileStandIn_Raise(3, "{\"session\":\"s1\",\"tool\":\"ppt\",\"oper\":\"req_hd\",\"value\":\"2\"}", null);
                Assert.Equal("req_hd", received.oper);

                Assert.True(mgr.SendThumbFile(received, "/tmp/page2.png", 2));
                Assert.True(mgr.SendToast("s1", "Slide 2"));
                Assert.True(mgr.SetPPTInfo("Deck", 3, "uid-2"));
                Assert.True(mgr.SetPPTBrushOpen(true));
                Texture2D qr = mgr.GetQRCodeTexture();
                Assert.Equal("https://3dppt.service.example/?port=19999", QRCodeTests.Decode(qr));
                mgr.UnInit();
            }

            var lines = MobileSdkRecords.Since(start);
            Assert.Equal("Init " + config + "/MobileConfig|" + config + "/MobileConfig|", lines[0].Substring(0, lines[0].LastIndexOf('|') + 1));
            Assert.Equal("LazyInit 19999 " + config + "/MobileReceFile", lines[1]);
            Assert.StartsWith("SetParamByJson {\"type\":\"domain\",\"param\":{\"uc_host\":\"aqapi.service.example\"", lines[2]);
            // The account is the token the sign-in server issued.
            Assert.Matches("^SetParamByJson \\{\"type\":\"account\",\"param\":\\{\"token\":\"[0-9A-F]{32}\",\"mackey\":\"[0-9a-f]+\"", lines[3]);
            // The window is reported for editing and playing.
            Assert.Contains("\"window\":{\"edit_wnd\":8256,\"play_wnd\":8256},\"isUpdateThumb\":false}}|", lines[4]);
            Assert.Equal("SendThumbFile s1|/tmp/page2.png|2|1", lines[5]);
            Assert.Equal("SendCmdOper {\"session\":\"s1\",\"tool\":\"ppt\",\"subtool\":\"\",\"oper\":\"toast\",\"value\":\"Slide 2\"}", lines[6]);
            Assert.Contains("{\"ppt_name\":\"Deck\",\"slide_count\":3,", lines[7]);
            Assert.EndsWith("|uid-2", lines[7]);
            Assert.Equal("SetParamByJson {\"type\":\"brush\",\"param\":{\"oper\":\"open\",\"value\":\"left\"}}|", lines[8]);
            Assert.Equal(new[] { "UnInit" }, lines.Skip(9));
            // Thumbnails cached by the previous run are removed.
            Assert.False(Directory.Exists(Path.Combine(config, "MobileReceFile", "Cache")));
            Directory.Delete(config, true);
        }

        [Fact]
        public void TheDocumentsSizesAreSentWithTheReportedWindow()
        {
            string config = Path.Combine(Path.GetTempPath(), "mobile-" + Guid.NewGuid().ToString("N"));
            int start = MobileSdkRecords.Count;
            using (var signIn = new SignInFixture())
            {
                signIn.Server.Accounts["demo.user@mail.example"] = new[] { "<password>", "u-2001" };
                MobileControlMgr mgr = MobileControlMgr.Instance;
                mgr.Init(new IntPtr(0x2040), config);
                Assert.True(EngineLoop.RunUntil(() => MobileSdkRecords.Since(start).Any(l => l.Contains("pptinfo")), 60f));

                Assert.True(mgr.SetPPTInfo("Deck", 3, new PPTInfoObject.Size { width = 960, height = 540 },
                    new PPTInfoObject.Rect { left = 0, top = 0, right = 960, bottom = 540 }));
                mgr.UnInit();
            }

            string sent = MobileSdkRecords.Since(start).Last(l => l.Contains("\"ppt_name\":\"Deck\""));
            Assert.Contains("\"window\":{\"edit_wnd\":8256,\"play_wnd\":8256}", sent);
            Directory.Delete(config, true);
        }

        [Fact]
        public void FailedSignInLeavesTheSdkStoppedAndBadArgumentsAreRefused()
        {
            string config = Path.Combine(Path.GetTempPath(), "mobile-" + Guid.NewGuid().ToString("N"));
            int start = MobileSdkRecords.Count;
            bool failed = false;
            Application.LogCallback onLog = (condition, stack, type) => failed |= condition.StartsWith("Login failed");
            Application.logMessageReceived += onLog;
            using (var signIn = new SignInFixture())
            {
                signIn.Server.Accounts["demo.user@mail.example"] = new[] { "another password", "u-2001" };
                MobileControlMgr mgr = MobileControlMgr.Instance;
                mgr.Init(new IntPtr(0x2040), config);
                Assert.True(EngineLoop.RunUntil(() => failed, 60f));

                Assert.False(mgr.SendToast("s1", ""));
                Assert.False(mgr.PageChanaged(0));
                Assert.False(mgr.SetPPTInfo("", 3, "uid"));
                Assert.False(mgr.SendToast("s1", "Slide 2"));
                Assert.Null(mgr.GetQRCodeTexture());
            }
            Application.logMessageReceived -= onLog;
            Assert.Empty(MobileSdkRecords.Since(start));
            Directory.Delete(config, true);
        }
    }
}

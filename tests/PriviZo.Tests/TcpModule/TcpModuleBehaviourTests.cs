using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using PriviZo.TcpModule;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.TcpModule
{
    public class TcpModuleBehaviourTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "tcpmodule-" + Guid.NewGuid().ToString("N"));
        private readonly string oldFolder = Environment.CurrentDirectory;
        private readonly ConcurrentQueue<string> messages = new ConcurrentQueue<string>();
        private readonly ConcurrentQueue<FilePackage> files = new ConcurrentQueue<FilePackage>();
        private int connects;

        public TcpModuleBehaviourTests()
        {
            EngineLoop.Reset();
            Directory.CreateDirectory(folder);
            // Received files are written to the current folder.
            Environment.CurrentDirectory = folder;
            new GameObject("TcpModule").AddComponent<TcpModuleBehaviour>();
            var module = TcpModuleBehaviour.TcpModuleI;
            module.AddReceiveMsgListener(m => messages.Enqueue(m));
            module.AddTransferFileEndListener(f => files.Enqueue(f));
            module.AddClientConnectedListener(() => Interlocked.Increment(ref connects));
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Environment.CurrentDirectory = oldFolder;
            Directory.Delete(folder, true);
        }

        private static string FileJson(uint crc, string extra = "")
        {
            return "{\"File_CRC\":" + crc + extra + "}";
        }

        // The phone finds the PC through the connection text it scans: its first address. The phone's side
        // connects only where that is a loopback address, as in .ci/run's own network namespace; elsewhere
        // (a machine whose first address is its network card) the test sends nothing.
        private static string PcAddress()
        {
            return ConnectMobileMgr.Instance.GetCodetext().Split('&')[3];
        }

        private static bool PhoneCanConnect()
        {
            return System.Net.IPAddress.IsLoopback(System.Net.IPAddress.Parse(PcAddress()));
        }

        [Fact]
        public void PhoneLogsOnSendsCommandsAndAFileThatIsWrittenOut()
        {
            if (!PhoneCanConnect())
                return;
            using (var phone = new Phone(PcAddress(), 17777))
            {
                phone.Send(1, 1, 1, "{\"name\":\"phone\"}");
                var logon = phone.Receive();
                Assert.Equal(new[] { 1, 1, 1 }, new[] { logon.First, logon.Second, logon.Third });
                Assert.Equal(new byte[4], logon.Extra);
                Assert.Equal(255, (int)JObject.Parse(logon.Json)["toolVersion"]);

                phone.Send(2, 11, 3, "{\"cmd\":\"next\"}");
                phone.Send(2, 28, 4, "{\"cmd\":\"open\",\"id\":7}");
                phone.Send(2, 1, 1, "{}");
                var play = phone.Receive();
                Assert.Equal(new[] { 3, 4, 0 }, new[] { play.First, play.Second, play.Third });

                byte[] first = Encoding.ASCII.GetBytes("PNG-part-one|");
                byte[] second = Encoding.ASCII.GetBytes("part-two");
                phone.Send(9, 2, 5, FileJson(4321, ",\"File_name\":\"photo.png\",\"File_Size\":21,\"task_id\":8,\"Transfer_Type\":1"));
                var exists = JObject.Parse(phone.Receive().Json);
                Assert.Equal("photo.png", (string)exists["File_name"]);
                Assert.Equal(2, (int)exists["File_isExist"]);
                phone.Send(9, 2, 1, FileJson(4321), first);
                phone.Send(9, 2, 3, FileJson(4321), second);
                var dataAck = phone.Receive();
                Assert.Equal(8, dataAck.Third);
                Assert.Equal(21, (int)JObject.Parse(dataAck.Json)["Receive_Pos"]);
                phone.Send(9, 2, 2, FileJson(4321));
                var end = phone.Receive();
                Assert.Equal(new[] { 9, 2, 9 }, new[] { end.First, end.Second, end.Third });
                Assert.True((bool)JObject.Parse(end.Json)["Recevie_bSucessful"]);
            }

            Assert.True(SpinWait.SpinUntil(() => files.Count == 1, 5000));
            Assert.Equal("PNG-part-one|part-two", File.ReadAllText(Path.Combine(folder, "photo.png")));
            Assert.Equal(new[] { "{\"cmd\":\"next\"}", "{\"cmd\":\"open\",\"id\":7}" }, messages.ToArray());
            Assert.Equal(1, connects);
        }
    

        [Fact]
        public void PackageInTheNewFramingIsDroppedAndTheLinkGoesOn()
        {
            if (!PhoneCanConnect())
                return;
            using (var phone = new Phone(PcAddress(), 17777))
            {
                // A big-endian size (00 00 00 nn) marks the newer protocol, which this server does not read.
                phone.SendRaw(new byte[] { 0, 0, 0, 16, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 });
                Thread.Sleep(200);
                phone.Send(1, 1, 1, "{\"name\":\"phone\"}");
                var logon = phone.Receive();
                Assert.Equal(new[] { 1, 1, 1 }, new[] { logon.First, logon.Second, logon.Third });
            }
            Assert.Equal(1, connects);
        }
    

        [Fact]
        public void FileNamedOutsideTheFolderIsNotWritten()
        {
            string outside = Path.Combine(Path.GetDirectoryName(folder), "escape-" + Path.GetFileName(folder) + ".txt");
            if (!PhoneCanConnect())
                return;
            using (var phone = new Phone(PcAddress(), 17777))
            {
                phone.Send(9, 2, 5, FileJson(77, ",\"File_name\":\"../" + Path.GetFileName(outside) + "\",\"File_Size\":4,\"task_id\":1"));
                phone.Receive();
                phone.Send(9, 2, 3, FileJson(77), Encoding.ASCII.GetBytes("evil"));
                phone.Receive();
                phone.Send(9, 2, 2, FileJson(77));
                Assert.Equal(9, phone.Receive().Third);
            }
            Assert.True(SpinWait.SpinUntil(() => files.Count == 1, 5000));
            Assert.False(File.Exists(outside));
            Assert.Empty(Directory.GetFiles(folder));
        }
    

        [Fact]
        public void PackagesSplitOrJoinedOnTheWireAreEachHandledOnce()
        {
            if (!PhoneCanConnect())
                return;
            using (var phone = new Phone(PcAddress(), 17777))
            {
                byte[] logon = Phone.Pack(1, 1, 1, "{\"name\":\"phone\"}");
                phone.SendRaw(logon.Take(10).ToArray());
                Thread.Sleep(200);
                phone.SendRaw(logon.Skip(10).ToArray());
                Assert.Equal(1, phone.Receive().First);

                phone.SendRaw(Phone.Pack(2, 11, 3, "{\"n\":1}").Concat(Phone.Pack(2, 11, 3, "{\"n\":2}")).ToArray());
                Assert.True(SpinWait.SpinUntil(() => messages.Count == 2, 5000));
            }
            Assert.Equal(new[] { "{\"n\":1}", "{\"n\":2}" }, messages.ToArray());
            Assert.Equal(1, connects);
        }

        [Fact]
        public void APackageSplitByOnePhoneIsNotJoinedToAnothersData()
        {
            if (!PhoneCanConnect())
                return;
            using (var first = new Phone(PcAddress(), 17777))
            using (var second = new Phone(PcAddress(), 17777))
            {
                byte[] split = Phone.Pack(2, 11, 3, "{\"n\":1}");
                first.SendRaw(split.Take(10).ToArray());
                Thread.Sleep(200);
                second.Send(2, 11, 3, "{\"n\":2}");
                Assert.True(SpinWait.SpinUntil(() => messages.Count == 1, 5000));
                first.SendRaw(split.Skip(10).ToArray());
                Assert.True(SpinWait.SpinUntil(() => messages.Count == 2, 5000));
            }
            Assert.Equal(new[] { "{\"n\":2}", "{\"n\":1}" }, messages.ToArray());
        }

        [Fact]
        public void BracesInsideAJsonStringDoNotEndIt()
        {
            if (!PhoneCanConnect())
                return;
            using (var phone = new Phone(PcAddress(), 17777))
            {
                phone.Send(2, 11, 3, "{\"say\":\"a } b\"}");
                Assert.True(SpinWait.SpinUntil(() => messages.Count == 1, 5000));
            }
            Assert.Equal("{\"say\":\"a } b\"}", messages.Single());
        }
    }
}

using System.Linq;
using System.Threading;
using Autofac;
using PriviZo.TcpModule;
using PriviZo.Tests.Network;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.TcpModule
{
    // The room link of PriviZoTcpModule/: the shell signs in, asks the room manager (the stand-in behind the
    // sign-in stand-in's proxy) for its ids and the room's address, then registers and unregisters over TCP with
    // protobuf messages.
    public class RoomServerManagerTests
    {
        [Fact]
        public void TheShellFetchesItsRoomAndRegistersThereOverTcpEachTime()
        {
            using (var fixture = new SignInFixture())
            using (var room = new RoomServer.RoomServer(fixture.Server))
            {
                fixture.Server.Accounts["demo.user@mail.example@org_esp_app_prod"] = new[] { "YOUR_PASSWORD", "u-2001" };
                var manager = (RoomServerManager)DependencyInjection.Container.Resolve<IRoomServerManager>();
                manager.Init();
                int registered = 0;
                manager.onPPTShellRegisterSuccuss += text => registered++;
                manager.GetServerVerificationInfo();
                Assert.True(EngineLoop.RunUntil(() => { manager.UpdateReceiveMessage(); return manager.IsPPTShellRegister; }, 20),
                    manager.pptShellRegisterErrorMsg + " " + string.Join(" ", fixture.Server.Received.Select(r => r.Method + " " + r.Path)));

                var paths = fixture.Server.Received.Select(r => r.Path).Where(p => p.StartsWith("/v0.1/c/")).ToList();
                string shell = paths[0] == "/v0.1/c/pptshells" ? paths[1].Split('/')[4] : null;
                Assert.Equal(new[] { "/v0.1/c/pptshells", "/v0.1/c/pptshells/" + shell + "/controller", "/v0.1/c/pptshells/" + shell + "/connection" }, paths);
                Assert.Equal(1, registered);
                CommonProtocol preg = room.Received.Single();
                Assert.Equal(new object[] { 0x20u, shell, "ctrl-" + shell }, new object[] { preg.CommHeader.CommandId, preg.PPTHeader.PPTShellId, preg.PPTHeader.ControllerId });

                // Registering again while registered opens no second connection and sends nothing.
                manager.PPTShellRegister();
                manager.PPTShellUnRegister();
                Assert.True(EngineLoop.RunUntil(() => { manager.UpdateReceiveMessage(); return !manager.IsPPTShellRegister; }, 10));
                Assert.Equal(new[] { 0x20u, 0x22u }, room.Received.Select(m => m.CommHeader.CommandId));

                // Each registration after that connects anew and registers there, however soon the connection completes
                // and though each reply arrives in two pieces.
                room.SplitAt = 6;
                for (int i = 0; i < 9; i++)
                {
                    manager.PPTShellRegister();
                    Assert.True(EngineLoop.RunUntil(() => { manager.UpdateReceiveMessage(); return manager.IsPPTShellRegister; }, 10), "registration " + (i + 2));
                    manager.PPTShellUnRegister();
                    Assert.True(EngineLoop.RunUntil(() => { manager.UpdateReceiveMessage(); return !manager.IsPPTShellRegister; }, 10));
                }
                Assert.Equal(10, registered);
                Assert.Equal(10, room.Received.Count(m => m.CommHeader.CommandId == 0x20u));

                // A reply whose first bytes come in one read after a whole heartbeat is read whole too.
                room.SplitAt = 2;
                room.HeartbeatFirst = true;
                manager.PPTShellRegister();
                Assert.True(EngineLoop.RunUntil(() => { manager.UpdateReceiveMessage(); return manager.IsPPTShellRegister; }, 10));
                manager.PPTShellUnRegister();
                Assert.True(EngineLoop.RunUntil(() => { manager.UpdateReceiveMessage(); return !manager.IsPPTShellRegister; }, 10));
                room.HeartbeatFirst = false;

                // The stand-in room never answers HRT: after the minute's heartbeat the shell unregisters and signs in again.
                // Game time runs fast here, so the room's replies come whole again.
                room.SplitAt = 0;
                manager.PPTShellRegister();
                EngineLoop.FixedStep = 0.1f;
                try
                {
                    Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); manager.UpdateReceiveMessage(); return registered == 13; }, 300));
                }
                finally
                {
                    EngineLoop.FixedStep = 0f;
                }
                manager.PPTShellUnRegister();
                Assert.True(EngineLoop.RunUntil(() => { manager.UpdateReceiveMessage(); return !manager.IsPPTShellRegister; }, 10));
                manager.Dispose();
            }
        }
    }
}

// Stand-in for the room manager PriviZoTcpModule/ talks to: through the sign-in stand-in's proxy it hands out shell
// and controller ids and the room's address from the machine key it is sent, and on 127.0.0.1 it runs the room's TCP
// side, which speaks the protobuf messages of PriviZoTcpModule/ (a 4-byte big-endian length, then a CommonProtocol)
// and checks the secure code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using PriviZo.TcpModule;
using Request = SignInServer.SignInServer.Request;

namespace RoomServer
{
    public sealed class RoomServer : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        // shell id -> machine key, secure code
        private readonly Dictionary<string, string[]> shells = new Dictionary<string, string[]>();

        public readonly List<CommonProtocol> Received = new List<CommonProtocol>();
        // When > 0 each reply goes out in two writes, its first SplitAt bytes 200 ms before the rest.
        public int SplitAt;
        // When set, a heartbeat (HRT) goes before each reply, in the same write as the reply's first SplitAt bytes.
        public bool HeartbeatFirst;

        public RoomServer(SignInServer.SignInServer proxy)
        {
            proxy.OtherHosts["ppt-roommanager.example"] = Answer;
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        private static Tuple<int, byte[], string> Json(int status, JObject body)
        {
            return Tuple.Create(status, Encoding.UTF8.GetBytes(body.ToString()), "application/json");
        }

        private static Tuple<int, byte[], string> Error(int status, string code)
        {
            return Json(status, new JObject { ["code"] = code, ["message"] = code });
        }

        private Tuple<int, byte[], string> Answer(Request request)
        {
            string value;
            if (!request.Headers.TryGetValue("Authorization", out value) || !value.StartsWith("MAC id="))
                return Error(401, "AUTH_INVALID");
            if (!request.Headers.TryGetValue("orgname", out value) || value != "ORG_ESP_APP_PROD")
                return Error(400, "ORG_INVALID");
            Match m = Regex.Match(request.Path, "^/v0\\.1/c/pptshells(?:/([^/]+)/(controller|connection))?$");
            string[] shell = null;
            lock (shells)
                if (m.Success && m.Groups[1].Success)
                    shells.TryGetValue(m.Groups[1].Value, out shell);
            string key = string.IsNullOrEmpty(request.Body) ? null : (string)JObject.Parse(request.Body)["machine_key"];
            if (!m.Success || (m.Groups[1].Success && shell == null))
                return Error(404, "NOT_FOUND");
            if (!m.Groups[1].Success && request.Method == "POST" && !string.IsNullOrEmpty(key))
            {
                string id = "shell-" + SignInServer.SignInServer.Md5(key).Substring(0, 12);
                lock (shells)
                    shells[id] = new[] { key, Guid.NewGuid().ToString("N").Substring(0, 8) };
                return Json(201, new JObject { ["ppt_shell_id"] = id });
            }
            if (m.Groups[2].Value == "controller" && request.Method == "POST" && key == shell[0])
                return Json(201, new JObject { ["controller_id"] = "ctrl-" + m.Groups[1].Value });
            if (m.Groups[2].Value == "connection")
                return Json(200, new JObject
                {
                    ["domain"] = "room.local", ["ip"] = "127.0.0.1", ["port"] = ((IPEndPoint)listener.LocalEndpoint).Port.ToString(), ["secure_code"] = shell[1],
                });
            return Error(400, "INVALID_ARGUMENT");
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    while (true)
                    {
                        CommonProtocol message = ProtobufHelper.DeSerialize<CommonProtocol>(ReadFully(stream, ProtobufHelper.GetProtobufLen(ReadFully(stream, 4))));
                        lock (Received)
                            Received.Add(message);
                        byte[] reply = Reply(message);
                        if (reply != null)
                        {
                            byte[] lead = HeartbeatFirst ? Frame(0xff, message, null) : new byte[0];
                            int split = lead.Length + Math.Min(SplitAt, reply.Length);
                            reply = lead.Concat(reply).ToArray();
                            stream.Write(reply, 0, split);
                            if (split > 0)
                                Thread.Sleep(200);
                            stream.Write(reply, split, reply.Length - split);
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private static byte[] ReadFully(Stream stream, int length)
        {
            var buffer = new byte[length];
            for (int read = 0; read < length;)
            {
                int n = stream.Read(buffer, read, length - read);
                if (n <= 0)
                    throw new IOException("closed");
                read += n;
            }
            return buffer;
        }

        // PREG gets PREGRES: 1 when the secure code is the one handed out for that shell with a token, 7 else;
        // PUNREG gets PUNREGRES 1.
        private byte[] Reply(CommonProtocol message)
        {
            uint command;
            byte[] data;
            if (message.CommHeader.CommandId == 0x20)
            {
                var register = ProtobufHelper.DeSerialize<PPTShellRegister>(message.Data);
                string[] shell;
                lock (shells)
                    shells.TryGetValue(message.PPTHeader.PPTShellId ?? "", out shell);
                bool valid = shell != null && register.SecureCode == shell[1] && !string.IsNullOrEmpty(register.AccessToken);
                command = 0x21;
                data = ProtobufHelper.Serialize(new PPTShellRegisterResult { ResultCode = valid ? 1u : 7u });
            }
            else if (message.CommHeader.CommandId == 0x22)
            {
                command = 0x23;
                data = ProtobufHelper.Serialize(new PPTShellUnRegisterResult { ResultCode = 1 });
            }
            else
                return null;
            return Frame(command, message, data);
        }

        private static byte[] Frame(uint command, CommonProtocol message, byte[] data)
        {
            var answer = new CommonProtocol
            {
                CommHeader = new CommonProtocol.CommonHeader { CommandId = command, SeqId = message.CommHeader.SeqId, Version = 3 },
                PPTHeader = message.PPTHeader,
                Data = data,
            };
            byte[] body = ProtobufHelper.Serialize(answer);
            byte[] frame = new byte[4 + body.Length];
            BitConverter.GetBytes(IPAddress.HostToNetworkOrder(body.Length)).CopyTo(frame, 0);
            body.CopyTo(frame, 4);
            return frame;
        }
    }
}

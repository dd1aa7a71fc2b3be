using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PriviZo.Tests.TcpModule
{
    // The phone's side of the PC link: packages of a little-endian total size, three orders, optional
    // extra order bytes, a JSON text with one byte after it, then the data.
    public class Phone : IDisposable
    {
        public class Package
        {
            public int First, Second, Third;
            public byte[] Extra;
            public string Json;
            public byte[] Data;
        }

        private readonly TcpClient client = new TcpClient();
        private NetworkStream stream;

        public Phone(string host, int port)
        {
            client.Connect(host, port);
            client.ReceiveTimeout = 5000;
            stream = client.GetStream();
        }

        public static byte[] Pack(int first, int second, int third, string json, byte[] data = null)
        {
            var body = new List<byte>();
            body.AddRange(BitConverter.GetBytes(first));
            body.AddRange(BitConverter.GetBytes(second));
            body.AddRange(BitConverter.GetBytes(third));
            body.AddRange(Encoding.UTF8.GetBytes(json));
            body.Add(0);
            if (data != null) body.AddRange(data);
            body.InsertRange(0, BitConverter.GetBytes(body.Count + 4));
            return body.ToArray();
        }

        public void Send(int first, int second, int third, string json, byte[] data = null)
        {
            SendRaw(Pack(first, second, third, json, data));
        }

        public void SendRaw(byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }

        // Reads one package; the third order is there when the package is longer than 12 bytes.
        public Package Receive()
        {
            int size = BitConverter.ToInt32(Read(4), 0);
            byte[] rest = Read(size - 4);
            var p = new Package { First = BitConverter.ToInt32(rest, 0), Second = BitConverter.ToInt32(rest, 4) };
            if (rest.Length < 12) return p;
            p.Third = BitConverter.ToInt32(rest, 8);
            int json = Array.IndexOf(rest, (byte)'{', 12);
            p.Extra = new byte[(json < 0 ? rest.Length : json) - 12];
            Array.Copy(rest, 12, p.Extra, 0, p.Extra.Length);
            if (json >= 0)
            {
                int end = Array.LastIndexOf(rest, (byte)'}');
                p.Json = Encoding.UTF8.GetString(rest, json, end + 1 - json);
                p.Data = new byte[rest.Length - end - 1];
                Array.Copy(rest, end + 1, p.Data, 0, p.Data.Length);
            }
            return p;
        }

        private byte[] Read(int n)
        {
            var buf = new byte[n];
            for (int got = 0; got < n;)
            {
                int r = stream.Read(buf, got, n - got);
                if (r == 0) throw new EndOfStreamException();
                got += r;
            }
            return buf;
        }

        public void Dispose()
        {
            client.Close();
        }
    }
}

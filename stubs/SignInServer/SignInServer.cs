// Stand-in for the account server (user centre) the sign-in code talks to: it listens on 127.0.0.1 as an HTTP proxy
// (the system's setting points the code at it), opens the HTTPS tunnels it is asked for with a certificate made at
// start, and answers the requests from what they carry. It also serves files (with Range, or cut short of the length
// announced) and uploads.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SignInServer
{
    public sealed class SignInServer : IDisposable
    {
        public sealed class Request
        {
            public string Method, Path, Body;
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public byte[] Raw;
        }

        private sealed class Token
        {
            public string UserId, AccessToken, RefreshToken, MacKey;
        }

        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Dictionary<string, Token> tokens = new Dictionary<string, Token>();

        public readonly Dictionary<string, string[]> Accounts = new Dictionary<string, string[]>();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        // file name -> the length announced for it when the connection drops after the bytes it holds
        public readonly Dictionary<string, int> Announced = new Dictionary<string, int>();
        public readonly List<Request> Received = new List<Request>();
        // mobile -> the code last sent to it by SMS
        public readonly Dictionary<string, string> SmsCodes = new Dictionary<string, string>();
        public X509Certificate2 Certificate { get; private set; }
        // Other servers reached through this proxy: host name -> its answer (status, body, content type) to a request.
        public readonly Dictionary<string, Func<Request, Tuple<int, byte[], string>>> OtherHosts =
            new Dictionary<string, Func<Request, Tuple<int, byte[], string>>>(StringComparer.OrdinalIgnoreCase);

        public Uri ProxyUri
        {
            get { return new Uri("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/"); }
        }

        public SignInServer()
        {
            Certificate = MakeCertificate();
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        // A self-signed certificate made by openssl (Mono cannot make one itself).
        private static X509Certificate2 MakeCertificate()
        {
            string dir = Path.Combine(Path.GetTempPath(), "signin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Run("req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=signin-stand-in -keyout k.pem -out c.pem", dir);
            Run("pkcs12 -export -inkey k.pem -in c.pem -out s.pfx -passout pass:x -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1", dir);
            var cert = new X509Certificate2(File.ReadAllBytes(Path.Combine(dir, "s.pfx")), "x");
            Directory.Delete(dir, true);
            return cert;
        }

        private static void Run(string args, string dir)
        {
            var start = new ProcessStartInfo("openssl", args) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true };
            using (Process p = Process.Start(start))
            {
                p.StandardError.ReadToEnd();
                p.WaitForExit();
            }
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
                    Request request = Read(stream);
                    if (request.Method == "CONNECT")
                    {
                        Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
                        var ssl = new SslStream(stream);
                        ssl.AuthenticateAsServer(Certificate, false, SslProtocols.Tls12, false);
                        stream = ssl;
                        request = Read(stream);
                    }
                    lock (Received)
                    {
                        Received.Add(request);
                    }
                    string host;
                    Func<Request, Tuple<int, byte[], string>> other;
                    if (request.Headers.TryGetValue("Host", out host) && OtherHosts.TryGetValue(host.Split(':')[0], out other))
                    {
                        Tuple<int, byte[], string> answer = other(request);
                        Send(stream, answer.Item1, answer.Item1 < 300 ? "OK" : "Error", answer.Item2, answer.Item3);
                    }
                    else
                        Answer(stream, request);
                    stream.Flush();
                }
                catch (IOException)
                {
                }
            }
        }

        private static Request Read(Stream stream)
        {
            var head = new MemoryStream();
            while (!EndsWithBlankLine(head))
            {
                int b = stream.ReadByte();
                if (b < 0)
                    throw new IOException("closed");
                head.WriteByte((byte)b);
            }
            string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            string[] first = lines[0].Split(' ');
            var request = new Request { Method = first[0], Path = first[1] };
            if (request.Path.StartsWith("http://"))
                request.Path = new Uri(request.Path).PathAndQuery;
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                request.Headers[lines[i].Substring(0, colon)] = lines[i].Substring(colon + 1).Trim();
            }
            string value;
            if (request.Headers.TryGetValue("Expect", out value) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
            int length = request.Headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0;
            request.Raw = new byte[length];
            for (int read = 0; read < length;)
            {
                int n = stream.Read(request.Raw, read, length - read);
                if (n <= 0)
                    throw new IOException("closed");
                read += n;
            }
            request.Body = Encoding.UTF8.GetString(request.Raw);
            return request;
        }

        private static bool EndsWithBlankLine(MemoryStream head)
        {
            byte[] b = head.GetBuffer();
            long n = head.Length;
            return n >= 4 && b[n - 4] == 13 && b[n - 3] == 10 && b[n - 2] == 13 && b[n - 1] == 10;
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static void Send(Stream stream, int status, string reason, byte[] body, string type, string extraHeaders = "")
        {
            Write(stream, "HTTP/1.1 " + status + " " + reason + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length +
                "\r\n" + extraHeaders + "Connection: close\r\n\r\n");
            stream.Write(body, 0, body.Length);
        }

        private static void Json(Stream stream, int status, string json)
        {
            Send(stream, status, status < 300 ? "OK" : "Error", Encoding.UTF8.GetBytes(json), "application/json");
        }

        // The account server's error answer: the code tells it from a token by its host_id.
        private static void Error(Stream stream, int status, string code, string message)
        {
            Json(stream, status, "{\"code\":\"" + code + "\",\"message\":\"" + message + "\",\"host_id\":\"signin-stand-in\",\"request_id\":\"" +
                Guid.NewGuid().ToString("N") + "\",\"server_time\":\"" + DateTime.UtcNow.ToString("s") + "\"}");
        }

        private void Answer(Stream stream, Request request)
        {
            string path = request.Path;
            Match m;
            if (request.Method == "GET" && (m = Regex.Match(path, "^/files/([^?]+)")).Success)
            {
                SendFile(stream, request, Uri.UnescapeDataString(m.Groups[1].Value));
            }
            else if (path.StartsWith("/echo"))
            {
                Send(stream, 200, "OK", Encoding.UTF8.GetBytes(request.Method + " " + path + " " + request.Body), "text/plain");
            }
            else if (path.StartsWith("/upload"))
            {
                Upload(stream, request);
            }
            else if ((m = Regex.Match(path, "^/me\\?access_token=(.+)$")).Success)
            {
                // A platform's user lookup (Facebook's graph): the user an access token was issued to.
                Json(stream, 200, "{\"id\":\"fb-" + Md5(m.Groups[1].Value).Substring(0, 8) + "\",\"name\":\"Token Holder\"}");
            }
            else if (Regex.IsMatch(path, "^/v[0-9.]+/tokens$") || Regex.IsMatch(path, "^/v[0-9.]+/virtual_organizations/[^/]+/tokens$"))
            {
                string name = Field(request.Body, "login_name");
                string[] account;
                // An account is kept as password, user id, and for one registered here the password's MD5 it was sent.
                if (name == null || !Accounts.TryGetValue(name, out account) || (account.Length > 2 ? account[2] : Md5(account[0])) != Field(request.Body, "password"))
                    Error(stream, 400, "UC/PASSWORD_NOT_CORRECT", "wrong login name or password");
                else
                    Json(stream, 201, NewToken(account[1]));
            }
            else if ((m = Regex.Match(path, "^/v[0-9.]+/tokens/([^/]+)/actions/(refresh|valid|clone)")).Success)
            {
                Token token = Find(m.Groups[1].Value, m.Groups[2].Value == "refresh");
                if (token == null)
                    Error(stream, 401, "UC/AUTH_TOKEN_EXPIRED", "unknown token");
                else if (m.Groups[2].Value != "refresh" && !SignatureMatches(token, request.Body))
                    Error(stream, 401, "UC/MAC_SIGN_INVALID", "signature does not match");
                else if (m.Groups[2].Value == "valid")
                    Json(stream, 200, TokenJson(token));
                else
                    Json(stream, 201, NewToken(token.UserId));
            }
            else if (Regex.IsMatch(path, "^/v[0-9.]+/smses$"))
            {
                string mobile = Field(request.Body, "mobile");
                if (string.IsNullOrEmpty(mobile))
                {
                    Error(stream, 400, "UC/REQUIRE_ARGUMENT", "mobile is required");
                    return;
                }
                lock (SmsCodes)
                    SmsCodes[mobile] = new Random().Next(100000, 999999).ToString();
                Json(stream, 201, "{}");
            }
            else if (Regex.IsMatch(path, "^/v[0-9.]+/users(/mobiles)?\\?auto_login="))
            {
                // A mobile registration holds when its code is the one last sent to that mobile.
                string mobile = Field(request.Body, "mobile"), code;
                lock (SmsCodes)
                    SmsCodes.TryGetValue(mobile ?? "", out code);
                if (code == null || code != Field(request.Body, "mobile_code"))
                    Error(stream, 400, "UC/SMS_CODE_INVALID", "wrong or missing SMS code");
                else if (Accounts.ContainsKey(mobile))
                    Error(stream, 400, "UC/ACCOUNT_EXIST", "the mobile is registered");
                else
                {
                    Accounts[mobile] = new[] { null, "u-" + mobile, Field(request.Body, "password") };
                    Json(stream, 201, "{\"user_id\":\"u-" + mobile + "\"}");
                }
            }
            else if (Regex.IsMatch(path, "^/v[0-9.]+/session$"))
            {
                Json(stream, 201, "{\"session_id\":\"" + Guid.NewGuid().ToString("N").Substring(0, 8) + "\",\"device_key\":\"\",\"is_normal\":true}");
            }
            else if (Regex.IsMatch(path, "^/v[0-9.]+/third_tokens$"))
            {
                string openId = Field(request.Body, "open_id"), plat = Field(request.Body, "source_plat");
                if (string.IsNullOrEmpty(openId) || string.IsNullOrEmpty(plat))
                    Error(stream, 400, "UC/REQUIRE_ARGUMENT", "open_id and source_plat are required");
                else
                    Json(stream, 201, NewToken(plat + ":" + openId));
            }
            else
            {
                Error(stream, 404, "UC/NOT_FOUND", "no such resource");
            }
        }

        private Token Find(string id, bool byRefresh)
        {
            lock (tokens)
            {
                foreach (Token token in tokens.Values)
                {
                    if ((byRefresh ? token.RefreshToken : token.AccessToken) == id)
                        return token;
                }
            }
            return null;
        }

        // The body carries the signature of a request made with the token's mac key: it must match.
        private static bool SignatureMatches(Token token, string body)
        {
            string content = Field(body, "nonce") + "\n" + (Field(body, "http_method") ?? "").ToUpper() + "\n" + Field(body, "request_uri") + "\n" + Field(body, "host") + "\n";
            Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
            string mac = Convert.ToBase64String(new HMACSHA256(latin1.GetBytes(token.MacKey)).ComputeHash(latin1.GetBytes(content)));
            return mac == Field(body, "mac");
        }

        private string NewToken(string userId)
        {
            var token = new Token
            {
                UserId = userId,
                AccessToken = Guid.NewGuid().ToString("N").ToUpper(),
                RefreshToken = Guid.NewGuid().ToString("N").ToUpper(),
                MacKey = Guid.NewGuid().ToString("N").Substring(0, 10)
            };
            lock (tokens)
            {
                tokens[token.AccessToken] = token;
            }
            return TokenJson(token);
        }

        private static string TokenJson(Token token)
        {
            return "{\"user_id\":\"" + token.UserId + "\",\"access_token\":\"" + token.AccessToken + "\",\"refresh_token\":\"" + token.RefreshToken +
                "\",\"mac_key\":\"" + token.MacKey + "\",\"mac_algorithm\":\"hmac-sha-256\",\"expires_at\":\"" +
                DateTime.UtcNow.AddDays(7).ToString("yyyy-MM-ddTHH:mm:ss.fff+0000") + "\",\"server_time\":\"" + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fff+0000") + "\"}";
        }

        private void SendFile(Stream stream, Request request, string name)
        {
            byte[] data;
            if (!Files.TryGetValue(name, out data))
            {
                Error(stream, 404, "NOT_FOUND", "no such file");
                return;
            }
            string range;
            Match m;
            int announced;
            if (request.Headers.TryGetValue("Range", out range) && (m = Regex.Match(range, @"bytes=(\d+)-")).Success && int.Parse(m.Groups[1].Value) < data.Length)
            {
                int from = int.Parse(m.Groups[1].Value);
                byte[] rest = new byte[data.Length - from];
                Array.Copy(data, from, rest, 0, rest.Length);
                Send(stream, 206, "Partial Content", rest, "application/octet-stream",
                    "Content-Range: bytes " + from + "-" + (data.Length - 1) + "/" + data.Length + "\r\n");
            }
            else if (Announced.TryGetValue(name, out announced))
            {
                Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: application/octet-stream\r\nContent-Length: " + announced + "\r\nConnection: close\r\n\r\n");
                stream.Write(data, 0, data.Length);
            }
            else
            {
                Send(stream, 200, "OK", data, "application/octet-stream");
            }
        }

        // Keeps each file part of a multipart form under its file name and answers with the names and sizes kept.
        private void Upload(Stream stream, Request request)
        {
            string type;
            request.Headers.TryGetValue("Content-Type", out type);
            Match b = Regex.Match(type ?? "", "boundary=(.+)$");
            if (!b.Success)
            {
                Error(stream, 400, "BAD_FORM", "multipart form expected");
                return;
            }
            var answer = new StringBuilder();
            string latin = Encoding.GetEncoding("ISO-8859-1").GetString(request.Raw);
            foreach (string part in latin.Split(new[] { "--" + b.Groups[1].Value }, StringSplitOptions.None))
            {
                Match f = Regex.Match(part, "filename=\"([^\"]*)\"");
                int start = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (!f.Success || start < 0)
                    continue;
                byte[] content = Encoding.GetEncoding("ISO-8859-1").GetBytes(part.Substring(start + 4, part.Length - start - 6));
                Files[f.Groups[1].Value] = content;
                answer.Append(f.Groups[1].Value).Append('=').Append(content.Length).Append(';');
            }
            Send(stream, 200, "OK", Encoding.UTF8.GetBytes(answer.ToString()), "text/plain");
        }

        private static string Field(string json, string name)
        {
            Match m = Regex.Match(json ?? "", "\"" + name + "\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"");
            return m.Success ? Regex.Unescape(m.Groups[1].Value) : null;
        }

        public static string Md5(string text)
        {
            var sb = new StringBuilder();
            foreach (byte x in MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text)))
                sb.Append(x.ToString("x2"));
            return sb.ToString();
        }
    }
}

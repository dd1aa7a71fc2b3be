// Stand-in for the online resource catalogue's servers (business, classify and content services) that the
// ResClassify client (ResClassifyScripts/) talks to: an HTTP server on 127.0.0.1 that answers each request
// from what it is sent and rejects a request that lacks what the service needs, with the service's JSON error
// body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace ResClassifyServer
{
    public sealed class CatalogueServer : IDisposable
    {
        private static readonly string[] BusinessKeys = { "RESOURCE_STORE", "ONLINE_OPUS", "SYSTEM_STORE" };

        private readonly HttpListener listener = new HttpListener();
        private readonly string host;
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

        // The content service's files by path (e.g. "/resources/<id>", a resource's download); uploads land here too.
        public Dictionary<string, byte[]> Files { get { return files; } }

        // host: the base address the client's settings name, e.g. http://127.0.0.1:18056
        public CatalogueServer(string host)
        {
            this.host = host.TrimEnd('/');
            listener.Prefixes.Add(this.host + "/");
            listener.Start();
            listener.BeginGetContext(OnContext, null);
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = listener.EndGetContext(result);
                listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return; // closed
            }
            int status = 200;
            byte[] answer;
            try
            {
                answer = Answer(ctx, ref status);
            }
            catch (ArgumentException e)
            {
                status = 400;
                answer = Error("VR_LIFE/INVALID_ARGUMENT", e.Message);
            }
            if (answer == null)
            {
                status = 404;
                answer = Error("VR_LIFE/RESOURCE_NOT_FOUND", ctx.Request.Url.AbsolutePath + " not found");
            }
            ctx.Response.StatusCode = status;
            ctx.Response.ContentLength64 = answer.Length;
            ctx.Response.OutputStream.Write(answer, 0, answer.Length);
            ctx.Response.Close();
        }

        private byte[] Answer(HttpListenerContext ctx, ref int status)
        {
            HttpListenerRequest request = ctx.Request;
            string path = request.Url.AbsolutePath;
            string method = request.HttpMethod;
            if (method == "POST" && path == "/v0.1/sessions")
                return Session(request);
            if (method == "POST" && path == "/v0.1/upload")
                return Upload(request, ref status);
            if (method == "GET" && path.StartsWith("/v0.1/static/"))
            {
                byte[] file;
                lock (files)
                    if (!files.TryGetValue(Uri.UnescapeDataString(path.Substring("/v0.1/static".Length)), out file))
                        return null;
                Match range = Regex.Match(request.Headers["Range"] ?? "", @"^bytes=(\d+)-$");
                int from = range.Success ? int.Parse(range.Groups[1].Value) : 0;
                if (from <= 0 || from >= file.Length)
                    return file;
                status = 206;
                ctx.Response.AddHeader("Content-Range", "bytes " + from + "-" + (file.Length - 1) + "/" + file.Length);
                byte[] rest = new byte[file.Length - from];
                Array.Copy(file, from, rest, 0, rest.Length);
                return rest;
            }
            // The REST client sends its language with every call.
            if (string.IsNullOrEmpty(request.Headers["language"]))
                throw new ArgumentException("language header missing");
            JToken json = method == "GET" ? Get(path, request.QueryString) : null;
            return json == null ? null : Encoding.UTF8.GetBytes(json.ToString());
        }

        private JToken Get(string path, System.Collections.Specialized.NameValueCollection q)
        {
            switch (path)
            {
                case "/v1.0/tag_dimension_id/dynamic/list":
                    string owner = q["project_guid"] ?? (q["group_code"] != null && q["area"] != null ? q["group_code"] + "." + q["area"] : null);
                    var tags = new JArray();
                    foreach (string key in BusinessKeys)
                        tags.Add(new JObject { ["tag_dimension_id"] = Required(owner, "project_guid") + "/" + key, ["business_key"] = key, ["dimension_title"] = key.ToLower() });
                    return tags;
                case "/v1.0/front_end_categories/children":
                    string dimension = Required(q["tag_dimension_id"], "tag_dimension_id"), parent = q["parent_tag_id"] ?? "root";
                    var categories = new JArray();
                    for (int i = 1; i <= 3; i++)
                        categories.Add(new JObject { ["id"] = parent + "." + i, ["name"] = "category " + i + " of " + parent, ["parent_id"] = parent, ["dimension_id"] = dimension });
                    return categories;
                case "/v1.0/front_end_categories/resources":
                case "/v1.0/online_opuses/actions/query":
                    // The resource store holds 3D models; the other dimensions, documents.
                    string format = Required(q["tag_dimension_id"], "tag_dimension_id").EndsWith("/RESOURCE_STORE") ? "obj" : "3dpx";
                    int page = Number(q["page"], "page"), size = Number(q["size"], "size");
                    if (size <= 0)
                        throw new ArgumentException("size must be positive");
                    var items = new JArray();
                    for (int i = 0; i < size; i++)
                        items.Add(Resource(q["tag_id"] + "-" + (page * size + i), (q["words"] ?? "") + " " + (page * size + i), format));
                    return new JObject { ["total_count"] = size * (page + 2), ["item_count"] = size, ["items"] = items };
                case "/v1.0/client_version_logs":
                    string version = Required(q["version"], "version"), type = Required(q["file_type"], "file_type");
                    return new JObject { ["name"] = "PriviZo " + version, ["file_download_url"] = host + "/v0.1/static/setup/" + version + "." + type, ["create_time"] = "2026-01-01T00:00:00" };
                case "/v1.0/avatars/session":
                    string session = Guid.NewGuid().ToString("N");
                    lock (sessions)
                        sessions[session] = "/avatars/" + session.Substring(0, 8);
                    return new JObject { ["session"] = session, ["path"] = sessions[session] };
            }
            const string resources = "/v1.0/front_end_categories/resources/";
            if (path.StartsWith(resources) && path.EndsWith("/download_info"))
            {
                string id = path.Substring(resources.Length, path.Length - resources.Length - "/download_info".Length);
                lock (files)
                    return files.ContainsKey("/resources/" + id) ? new JObject { ["url"] = host + "/v0.1/static/resources/" + id } : null;
            }
            if (path.StartsWith(resources) && path.EndsWith("/relation_resources"))
            {
                string id = path.Substring(resources.Length, path.Length - resources.Length - "/relation_resources".Length);
                if (!id.StartsWith("res-"))
                    return null;
                return new JArray(Resource(id + ".a", Required(q["format_type"], "format_type"), "3dpx"), Resource(id + ".b", q["format_type"], "3dpx"));
            }
            return null;
        }

        // A file posted as a multipart form under a session the avatar session call gave, stored below its path.
        private byte[] Upload(HttpListenerRequest request, ref int status)
        {
            string folder;
            lock (sessions)
                if (request.QueryString["session"] == null || !sessions.TryGetValue(request.QueryString["session"], out folder))
                {
                    status = 403;
                    return Error("CS/INVALID_SESSION", "unknown session");
                }
            Dictionary<string, byte[]> parts = ReadForm(request);
            byte[] data, dist, name;
            if (!parts.TryGetValue("file", out data) || !parts.TryGetValue("path", out dist) || !parts.TryGetValue("name", out name))
                throw new ArgumentException("path, name and file are required");
            string distPath = Encoding.UTF8.GetString(dist);
            if (!distPath.StartsWith(folder))
            {
                status = 403;
                return Error("CS/FORBIDDEN", distPath + " is outside the session's folder " + folder);
            }
            string stored = distPath.TrimEnd('/') + "/" + Encoding.UTF8.GetString(name);
            byte[] pos;
            lock (files)
            {
                byte[] before;
                // A file sent in chunks: each chunk must start where the chunks before it ended.
                if (parts.TryGetValue("pos", out pos) && Number(Encoding.UTF8.GetString(pos), "pos") > 0)
                {
                    if (!files.TryGetValue(stored, out before) || before.Length != Number(Encoding.UTF8.GetString(pos), "pos"))
                        throw new ArgumentException("chunk at " + Encoding.UTF8.GetString(pos) + " is out of order");
                    byte[] joined = new byte[before.Length + data.Length];
                    before.CopyTo(joined, 0);
                    data.CopyTo(joined, before.Length);
                    data = joined;
                }
                files[stored] = data;
            }
            var answer = new JObject { ["dentry_id"] = Guid.NewGuid().ToString(), ["path"] = stored, ["name"] = Encoding.UTF8.GetString(name), ["type"] = 1, ["scope"] = 1 };
            return Encoding.UTF8.GetBytes(answer.ToString());
        }

        // An upload session for the folder the JSON body's "path" names.
        private byte[] Session(HttpListenerRequest request)
        {
            JObject body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = JObject.Parse(reader.ReadToEnd());
            string session = Guid.NewGuid().ToString("N");
            lock (sessions)
                sessions[session] = Required((string)body["path"], "path");
            return Encoding.UTF8.GetBytes(new JObject { ["session"] = session, ["path"] = sessions[session] }.ToString());
        }

        private static Dictionary<string, byte[]> ReadForm(HttpListenerRequest request)
        {
            var parts = new Dictionary<string, byte[]>();
            int at = request.ContentType == null ? -1 : request.ContentType.IndexOf("boundary=");
            if (at < 0)
                throw new ArgumentException("multipart form expected");
            string boundary = "--" + request.ContentType.Substring(at + 9).Trim('"');
            var body = new MemoryStream();
            request.InputStream.CopyTo(body);
            // Latin-1 keeps one char a byte, so the file's bytes come back unchanged.
            Encoding latin = Encoding.GetEncoding(28591);
            foreach (string part in latin.GetString(body.ToArray()).Split(new[] { boundary }, StringSplitOptions.None))
            {
                int headEnd = part.IndexOf("\r\n\r\n");
                int nameAt = part.IndexOf("name=\"");
                if (headEnd < 0 || nameAt < 0 || nameAt > headEnd)
                    continue;
                string fieldName = part.Substring(nameAt + 6, part.IndexOf('"', nameAt + 6) - nameAt - 6);
                parts[fieldName] = latin.GetBytes(part.Substring(headEnd + 4, part.Length - headEnd - 6));
            }
            return parts;
        }

        private static JObject Resource(string id, string title, string format)
        {
            return new JObject { ["id"] = id, ["title"] = title, ["format_type"] = format, ["update_time"] = "2026-01-02T03:04:05", ["score"] = 4.5 };
        }

        private static string Required(string value, string name)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException(name + " is required");
            return value;
        }

        private static int Number(string value, string name)
        {
            int n;
            if (!int.TryParse(value, out n))
                throw new ArgumentException(name + " must be a number");
            return n;
        }

        private static byte[] Error(string code, string message)
        {
            return Encoding.UTF8.GetBytes(new JObject { ["code"] = code, ["message"] = message }.ToString());
        }
    }
}

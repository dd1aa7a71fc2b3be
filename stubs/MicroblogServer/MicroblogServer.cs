// Stand-in for the micro-blog servers EvvoTixMicroBlog/ talks to (the timeline, the avatars and the pictures): it
// answers, through the sign-in stand-in's proxy on 127.0.0.1, from the posts it is given, and refuses a request that
// is not signed.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace MicroblogServer
{
    public sealed class MicroblogServer
    {
        public sealed class Picture
        {
            public string Id, Extension;
            public int Width, Height;
        }

        public sealed class Post
        {
            public string Id, Name, Content, Date;
            public int Uid;
            public List<Picture> Pictures = new List<Picture>();
        }

        public readonly List<Post> Posts = new List<Post>();

        public MicroblogServer(SignInServer.SignInServer proxy)
        {
            proxy.OtherHosts["timeline.api.example"] = Timeline;
            proxy.OtherHosts["avatar.cdn.example"] = Avatar;
            proxy.OtherHosts["content.cdn.example"] = Download;
        }

        private static bool Signed(SignInServer.SignInServer.Request request)
        {
            string value;
            return request.Headers.TryGetValue("Authorization", out value) && value.StartsWith("MAC id=");
        }

        private static Tuple<int, byte[], string> Refused()
        {
            return Tuple.Create(401, Encoding.UTF8.GetBytes("{\"code\":\"AUTH_INVALID\",\"message\":\"not signed\"}"), "application/json");
        }

        private static Tuple<int, byte[], string> NotFound()
        {
            return Tuple.Create(404, Encoding.UTF8.GetBytes("{\"code\":\"NOT_FOUND\",\"message\":\"no such resource\"}"), "application/json");
        }

        private Tuple<int, byte[], string> Timeline(SignInServer.SignInServer.Request request)
        {
            if (!Signed(request))
                return Refused();
            if (!Regex.IsMatch(request.Path, "^/v0\\.1/timelines/square/0\\?\\$count=true$"))
                return NotFound();
            var items = new JArray();
            foreach (Post post in Posts.ToArray())
            {
                var addition = new JObject();
                var sizes = new JObject();
                foreach (Picture picture in post.Pictures)
                {
                    addition[picture.Id] = picture.Extension;
                    sizes[picture.Id] = new JObject { ["width"] = picture.Width, ["height"] = picture.Height };
                }
                addition["imageSize"] = sizes;
                items.Add(new JObject
                {
                    ["id"] = post.Id, ["uid"] = post.Uid, ["name"] = post.Name, ["content"] = post.Content, ["date"] = post.Date,
                    ["image_list"] = string.Join(",", post.Pictures.Select(p => p.Id)), ["addition"] = addition.ToString(),
                });
            }
            var body = new JObject { ["count"] = items.Count, ["items"] = items };
            return Tuple.Create(200, Encoding.UTF8.GetBytes(body.ToString()), "application/json");
        }

        private Tuple<int, byte[], string> Avatar(SignInServer.SignInServer.Request request)
        {
            if (!Signed(request))
                return Refused();
            Match m = Regex.Match(request.Path, "^/v0\\.1/static/cscommon/avatar/(\\d+)/(\\d+)\\.jpg\\?size=(\\d+)$");
            if (!m.Success || m.Groups[1].Value != m.Groups[2].Value || !Posts.Any(p => p.Uid.ToString() == m.Groups[1].Value))
                return NotFound();
            int size = int.Parse(m.Groups[3].Value);
            return Image(size, size);
        }

        // A picture at the asked width, its height kept in proportion.
        private Tuple<int, byte[], string> Download(SignInServer.SignInServer.Request request)
        {
            if (!Signed(request))
                return Refused();
            Match m = Regex.Match(request.Path, "^/v0\\.1/download\\?dentryId=([^&]+)&size=(\\d+)&ext=jpg&profile=true$");
            Picture picture = m.Success ? Posts.SelectMany(p => p.Pictures).FirstOrDefault(p => p.Id == m.Groups[1].Value) : null;
            if (picture == null)
                return NotFound();
            int width = int.Parse(m.Groups[2].Value);
            return Image(width, Math.Max(1, width * picture.Height / picture.Width));
        }

        private static Tuple<int, byte[], string> Image(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return Tuple.Create(200, stream.ToArray(), "image/png");
            }
        }
    }
}

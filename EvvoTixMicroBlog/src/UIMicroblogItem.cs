using System.Collections.Generic;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

namespace EvvoTix.MicroBlog
{
    /// <summary>
    /// One post of the timeline: the poster's name and avatar, the text and the date, and a
    /// thumbnail for each of its pictures.
    /// </summary>
    public class UIMicroblogItem : MonoBehaviour
    {
        public MicroblogInfo Info { get; private set; }

        public List<UIMicroblogImage> ImgListComp { get; private set; }

        public void ShowInfo(MicroblogInfo info)
        {
            Info = info;
            SetText("TxtName", info.name);
            SetText("TxtContent", info.content);
            SetText("TxtDate", info.date);
            MicroblogsModule.Instance.GetUserFaceTex(info.uid, OnFaceTex);

            ImgListComp = new List<UIMicroblogImage>();
            Transform imgList = UIUtility.FindDeepChild(gameObject, "ImgList");
            if (imgList == null || info.imgListinfo == null)
            {
                return;
            }
            for (int i = 0; i < info.imgListinfo.Count; i++)
            {
                var go = new GameObject("Img" + i, typeof(RectTransform));
                go.transform.SetParent(imgList, false);
                var img = go.AddComponent<UIMicroblogImage>();
                img.Show(this, i);
                ImgListComp.Add(img);
            }
        }

        private void SetText(string childName, string text)
        {
            var label = UIUtility.FindDeepChildComp<Text>(gameObject, childName);
            if (label != null)
            {
                label.text = text;
            }
        }

        private void OnFaceTex(HTTPRequest request, object[] args)
        {
            Texture2D tex = ToTexture(request);
            if (this == null || tex == null)
            {
                return;
            }
            Info.faceTex = tex;
            var face = UIUtility.FindDeepChildComp<RawImage>(gameObject, "ImgFace");
            if (face != null)
            {
                face.texture = Info.faceTex;
            }
        }

        /// <summary>
        /// The picture a request fetched, or null when it failed or is no picture.
        /// </summary>
        internal static Texture2D ToTexture(HTTPRequest request)
        {
            if (request.Response == null || !request.Response.IsSuccess)
            {
                return null;
            }
            var tex = new Texture2D(2, 2);
            return tex.LoadImage(request.Response.Data) ? tex : null;
        }
    }
}

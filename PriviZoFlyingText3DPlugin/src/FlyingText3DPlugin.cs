/*
 * Sets up 3D text rendering for the host and exposes text items to it through two registered
 * services. FlyingTextModule.Initialize writes fixed layout values into the static Text3DSetting,
 * then loads the asset bundle at ttfPath. On Windows this happens directly; elsewhere a coroutine
 * task first reads a font file into FlyingText. Text3DFactory turns a JSON build string into an
 * ItemText built under a parent object, and TextResourceElement collects the texture paths a text
 * item's characters use, so they can be preloaded.
 */
using Autofac;
using ND3DPPTCommon;
using CalsaVoCommon;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Tomato.Modularity;
using UnityEngine;

namespace PriviZo.FlyingText3DPlugin
{
    [Module(ModuleName = "FlyingText3DPlugin", OnDemand = false)]
    public class FlyingTextModule : IModule
    {
        public void Initialize(object parameter)
        {
            // These values go into static Text3DSetting, so later text items see them; they are
            // all written before either load path below starts.
            Text3DSetting.HightlightZOffset = 0.01f;
            Text3DSetting.BackgroundColorZOffset = 0.2f;
            Text3DSetting.Depth = 0.01f;
            Text3DSetting.WordArtDepth = 0.01f;
            Text3DSetting.WordArtTextureScale = 0.025f;
            Text3DSetting.WordArtModelPaddingScale = 0.16f;
            Text3DSetting.TextAnchor = TextAnchor.MiddleCenter;
            Text3DSetting.TextWidth = 500;
            Text3DSetting.TextHeight = 200;
            Text3DSetting.PaddingWidth = 10f;
            Text3DSetting.PaddingHeight = 10f;
            Text3DSetting.FontSize = 18;
            Text3DSetting.SeparateEdge = true;
            Text3DSetting.CanSetTagAndLayer = false;
            var ttfPath = Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DText/text3d.ab");
            // Only the Windows editor and player initialise Text3DComponent at once; every other
            // platform goes through the coroutine, which reads the font through WWW first.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                new Text3DComponent().Initialize(ttfPath);
            }
            else
            {
                ND3DPPTCommon.Task.CreateTask(Initialize(ttfPath), true);
            }
        }

        /// <summary>
        /// Starts from the default TextInfo with only the text replaced, copies it into an
        /// ItemDataText and passes that both to the constructor and to Data. Unlike
        /// Text3DFactory.Create, it never calls Create, so nothing is placed under a parent here.
        /// </summary>
        public ItemText CreateItemText(string content)
        {
            TextInfo textInfo = TextInfo.DefaultTextInfo();
            textInfo.text = content;
            ItemDataText itemDataText = new ItemDataText();
            itemDataText.CopyFrom(textInfo);
            return new ItemText(itemDataText) { Data = itemDataText };
        }

        /// <summary>
        /// Waits for the font read, then hands its bytes to FlyingText as a one-element list; on
        /// error it only logs. InitTextSetting runs in both cases, after the font step.
        /// </summary>
        IEnumerator Initialize(string abPath)
        {
            var www = new WWW(Path.Combine(Application.streamingAssetsPath, "FreetypeFont/msyh.ttf"));
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                var bytesList = new List<byte[]>();
                bytesList.Add(www.bytes);
                FlyingText.Initialize(bytesList);
            }
            else
            {
                Debug.LogError(www.error);
            }
            yield return Text3DSetting.InitTextSetting(abPath);
        }
    }

    [Register(Singleton = true, As = typeof(IElementFactory), Key = "ItemText")]
    public class Text3DFactory : IElementFactory
    {
        public BaseInstance Create(string buildParam, GameObject parent)
        {
            // An empty JSON string and a null parent each throw ArgumentNullException before any
            // parsing happens.
            if (string.IsNullOrEmpty(buildParam))
            {
                throw new ArgumentNullException("buildParam");
            }
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            var itemDataText = DataConvertUtility.ConvertJsonStringToInstance<ItemDataText>(buildParam);
            var text3DInstance = new ItemText(itemDataText);
            text3DInstance.Create(parent);
            return text3DInstance;
        }
    }

    [Register(Singleton = true, As = typeof(IResourceElement), Key = "ItemText")]
    internal class TextResourceElement : IResourceElement
    {
        /// <summary>
        /// Checks text fill and outline fill of every character separately, adding the path of each
        /// fill whose type is Texture. Returns null, not an empty list, when no fill uses a
        /// texture. Example: fill A and outline B on one character, fill A on another, gives [A,
        /// B].
        /// </summary>
        public List<string> GetElementRes(BaseData itemData)
        {
            if (itemData == null)
            {
                throw new ArgumentNullException("itemData");
            }
            if (itemData is ItemDataText)
            {
                List<string> textureRes = null;
                var itemDataText = itemData as ItemDataText;
                if (itemDataText.ParagraphInfo != null && itemDataText.ParagraphInfo.Count > 0)
                {
                    for (var i = 0; i < itemDataText.ParagraphInfo.Count; ++i)
                    {
                        // Paragraphs whose charInfos is null are skipped rather than failing.
                        var charInfos = itemDataText.ParagraphInfo[i].charInfos;
                        if (charInfos != null)
                        {
                            for (var j = 0; j < charInfos.Count; ++j)
                            {
                                if (charInfos[j].richInfo.textFilling.fillingType == FillingType.Texture)
                                {
                                    //达到这里说明有贴图资源需要预加载
                                    var path = charInfos[j].richInfo.textFilling.texture.path;
                                    textureRes = AddTextureResToList(textureRes, path);
                                }
                                if (charInfos[j].richInfo.outlineFilling.fillingType == FillingType.Texture)
                                {
                                    //达到这里说明有贴图资源需要预加载
                                    var path = charInfos[j].richInfo.outlineFilling.texture.path;
                                    textureRes = AddTextureResToList(textureRes, path);
                                }
                            }
                        }
                    }
                }
                return textureRes;
            }
            else
            {
                throw new ArgumentException("itemData");
            }
        }

        /// <summary>
        /// Creates the list on the first path and skips repeats with Contains, keeping first-seen
        /// order; callers reassign the result because the list may be new.
        /// </summary>
        static List<string> AddTextureResToList(List<string> textureRes, string path)
        {
            if (textureRes == null)
            {
                textureRes = new List<string>();
                textureRes.Add(path);
            }
            else if (!textureRes.Contains(path))
            {
                textureRes.Add(path);
            }
            return textureRes;
        }
    }
}

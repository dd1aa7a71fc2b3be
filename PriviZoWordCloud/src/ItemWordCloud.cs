using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using UnityEngine;

namespace PriviZo.WordCloud
{
    /// <summary>
    /// 文字云：文字均匀分布在球面上，球绕竖轴转动，文字始终朝向相机
    /// </summary>
    public class ItemWordCloud : BaseInstance
    {
        private GameObject _sphere;
        private readonly List<Transform> _words = new List<Transform>();

        public ItemWordCloud(ItemDataWordCloud data)
        {
            Data = data;
        }

        public ItemDataWordCloud ItemData
        {
            get { return Data as ItemDataWordCloud; }
        }

        public override void SyncData()
        {
            base.SyncData();
            SyncPlace();
        }

        public override void Create(GameObject parent)
        {
            Root = new GameObject("ItemWordCloud");
            base.Create(parent);
            Root.transform.localPosition = Data.LocalPosition;
            Root.transform.localRotation = Quaternion.Euler(Data.LocalRotation);
            Root.transform.localScale = Data.LocalScale;
            UpdateWordCloud();
        }

        /// <summary>
        /// 按数据重新生成文字
        /// </summary>
        public void UpdateWordCloud()
        {
            if (_sphere != null)
            {
                Object.Destroy(_sphere);
            }
            _words.Clear();
            _sphere = new GameObject("Sphere");
            _sphere.transform.SetParent(Root.transform, false);
            var texts = ItemData.Texts;
            for (var i = 0; i < texts.Count; i++)
            {
                var textInfo = TextInfo.DefaultTextInfo();
                textInfo.text = texts[i].text;
                textInfo.richInfo.size = texts[i].size;
                textInfo.richInfo.fontFamilyName = ItemData.FontName;
                textInfo.isInfinityLineWidth = true;
                var word = FlyingText.GetObject(null, _sphere.transform, textInfo, false);
                word.name = texts[i].text;
                word.AddComponent<WordCloudTextObject>().index = i;
                // Evenly spread points: equal steps in height, a golden-angle turn between neighbours.
                var y = 1 - 2 * (i + 0.5f) / texts.Count;
                var r = Mathf.Sqrt(1 - y * y);
                var angle = i * Mathf.PI * (3 - Mathf.Sqrt(5));
                word.transform.localPosition = new Vector3(r * Mathf.Cos(angle), y, r * Mathf.Sin(angle)) * ItemData.Radius;
                _words.Add(word.transform);
            }
            var rotate = _sphere.AddComponent<WordCloudSphereRotate>();
            rotate.onUpdateAnimation = RefreshTransfrom;
            if (ItemData.Type == WordCloudType.Sphere && ItemData.PlayType == WordCloudPlayType.Auto)
            {
                rotate.Play(new WordCloudSpherePlayData { rotateAixs = Vector3.up, time = ItemData.LoopTime, space = Space.Self });
            }
            RefreshTransfrom();
            // The collider covers the sphere the words turn on, so a click on the cloud picks it.
            var box = Root.GetComponent<BoxCollider>() ?? Root.AddComponent<BoxCollider>();
            box.size = Vector3.one * 2 * ItemData.Radius;
        }

        /// <summary>
        /// 文字转向相机
        /// </summary>
        public void RefreshTransfrom()
        {
            var camera = Tools.camera != null ? Tools.camera : Camera.main;
            foreach (var word in _words)
            {
                word.rotation = camera != null ? camera.transform.rotation : Quaternion.identity;
            }
        }
    }
}

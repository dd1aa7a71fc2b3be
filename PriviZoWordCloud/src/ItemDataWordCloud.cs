using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;

namespace PriviZo.WordCloud
{
    public class ItemDataWordCloud : BaseData
    {
        public WordCloudType Type { get; set; }
        public WordCloudPlayType PlayType { get; set; }
        public List<WordCloudText> Texts { get; set; }
        public string FontName { get; set; }
        //球半径
        public float Radius { get; set; }
        //转一圈的秒数
        public float LoopTime { get; set; }
        public WordCloudColorType ColorType { get; set; }
        //文字是否重复铺满球面
        public bool Repeat { get; set; }

        public ItemDataWordCloud()
        {
            Type = WordCloudType.Sphere;
            PlayType = WordCloudPlayType.Auto;
            Texts = new List<WordCloudText>();
            Radius = 10f;
            LoopTime = 8f;
        }
    }
}

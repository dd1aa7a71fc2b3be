using UnityEngine;

namespace PriviZo.WordCloud
{
    internal class WordCloudSpherePlayData
    {
        public Vector3 rotateAixs;
        //转一圈的秒数
        public float time;
        public Space space;
    }
}

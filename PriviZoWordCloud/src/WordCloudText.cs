namespace PriviZo.WordCloud
{
    public class WordCloudText
    {
        public string text;
        public float size;
    }
}

using System;

namespace drabeNia.Tenkoku
{
    [Serializable]
    public class Others
    {
        public string flare;
        public string starData;
    }
}

using System;

namespace drabeNia.Tenkoku
{
    [Serializable]
    public class Audios
    {
        public string rain;
        public string windAmbient;
        public string windHigh;
        public string windLow;
        public string dayAmbient;
        public string nightAmbient;
        public string[] thunderClose;
        public string[] thunderDistant;
        public string[] thunderMedium;
    }
}

using System;

namespace drabeNia.Tenkoku
{
    [Serializable]
    public class Textures
    {
        public string distortTex;
        public string masterRamp;
        public string starMap;
    }
}

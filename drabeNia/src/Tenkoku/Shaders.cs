using System;

namespace drabeNia.Tenkoku
{
    [Serializable]
    public class Shaders
    {
        public string sunShafts;
        public string temporalReprojection;
        public string velocityBuffer;
        public string skyElekScatter;
        public string fxFog;
        public string blur;
        public string skyboxElek;
        public string skyboxLegacy;
    }
}

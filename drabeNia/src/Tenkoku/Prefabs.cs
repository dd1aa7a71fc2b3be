using System;

namespace drabeNia.Tenkoku
{
    [Serializable]
    public class Prefabs
    {
        public string tenkokuObject;
    }
}

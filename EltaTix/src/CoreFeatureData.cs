/*
 * Two plain data shapes with identical fields, read from the guide JSON files; entries whose
 * enable is false are filtered out.
 */
using UnityEngine;

namespace EltaTix
{
    class CoreFeatureData
    {
        public string title;
        public string detail;
        public string video;
        public bool enable;
    }
    class CoreFeatureIntroData
    {
        public string title;
        public string detail;
        public string video;
        public bool enable;
    }
}

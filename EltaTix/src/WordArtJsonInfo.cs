using PriviZo.FlyingText3D;

namespace EltaTix
{
    /// <summary>
    /// One entry of the word-art panel as the config file lists it: the style, its name and the
    /// icon shown for it (a path under StreamingAssets).
    /// </summary>
    public class WordArtJsonInfo
    {
        public WordArtType wordArtType;
        public string name;
        public string icon;
    }
}

// Stand-in for Unity's engine (UnityEngine.dll): members of other areas' types that the App area calls (reconciled at merge)
namespace UnityEngine
{
    public partial class Texture2D
    {
        public Texture2D(int width, int height) { }

        public bool LoadImage(byte[] data) { return false; }
    }

    public partial class AssetBundle
    {
        public static AssetBundle LoadFromMemory(byte[] binary) { return null; }
    }
}

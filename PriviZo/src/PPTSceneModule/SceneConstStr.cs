/*
 * Fixed file names and a marker string shared by the PPT scene module.
 */
namespace PriviZo.PPTSceneModule
{
    public static class SceneConstStr
    {
        public const string SceneInfoFileName = "SceneInfo.json";
        public const string SceneConfigFileName = "PPTSceneConfig.json";
        public const string TemporaryFlag = "Temporary";
    }
}

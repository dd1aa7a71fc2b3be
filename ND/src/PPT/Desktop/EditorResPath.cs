namespace ND.PPT.Desktop
{
    /// <summary>
    /// Bundle paths of the editor's guide dialogs, under StreamingAssets.
    /// </summary>
    public static class EditorResPath
    {
        public const string Bundle_NewFeatureGuide = "ThirdPlugins/3DPPTEditor/NewFeatureGuide.ab";
        public const string Bundle_OperationIntroGuide = "ThirdPlugins/3DPPTEditor/OperationIntroGuide.ab";
        public const string Bundle_DlgGuideOpenFile = "ThirdPlugins/3DPPTEditor/DlgGuideOpenFile.ab";
        public const string Bundle_DlgGuideScenePreview = "ThirdPlugins/3DPPTEditor/DlgGuideScenePreview.ab";
        public const string Bundle_DlgGuideTransition = "ThirdPlugins/3DPPTEditor/DlgGuideTransition.ab";
    }
}

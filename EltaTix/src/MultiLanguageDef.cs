using MultiLanguage;

namespace EltaTix
{
    internal partial class MultiLanguageDef
    {
        public static string AboutUs_CompanyInfo { get { return MultiLanguageManager.Instance.GetStringByID("AboutUs_CompanyInfo"); } }
        public static string AboutUs_UpLoadLog { get { return MultiLanguageManager.Instance.GetStringByID("AboutUs_UpLoadLog"); } }
        public static string AboutUs_UpLoadLogComplete { get { return MultiLanguageManager.Instance.GetStringByID("AboutUs_UpLoadLogComplete"); } }
        public static string AboutUs_UpLoadLogFail { get { return MultiLanguageManager.Instance.GetStringByID("AboutUs_UpLoadLogFail"); } }
        public static string AboutUs_UpLoadLogNetDisconnect { get { return MultiLanguageManager.Instance.GetStringByID("AboutUs_UpLoadLogNetDisconnect"); } }
        public static string AboutUs_UpLoadLogSuccess { get { return MultiLanguageManager.Instance.GetStringByID("AboutUs_UpLoadLogSuccess"); } }
        public static string AboutUs_UpLoadLoging { get { return MultiLanguageManager.Instance.GetStringByID("AboutUs_UpLoadLoging"); } }
        public static string CHARACTER_CLOSETOGHTER { get { return MultiLanguageManager.Instance.GetStringByID("CHARACTER_CLOSETOGHTER"); } }
        public static string CHARACTER_RULE { get { return MultiLanguageManager.Instance.GetStringByID("CHARACTER_RULE"); } }
        public static string CHARACTER_SPARSE { get { return MultiLanguageManager.Instance.GetStringByID("CHARACTER_SPARSE"); } }
        public static string CHARACTER_VERYLOOSE { get { return MultiLanguageManager.Instance.GetStringByID("CHARACTER_VERYLOOSE"); } }
        public static string CHARACTER_VERYTIGHT { get { return MultiLanguageManager.Instance.GetStringByID("CHARACTER_VERYTIGHT"); } }
        public static string CHART_SWITCH_TYPE { get { return MultiLanguageManager.Instance.GetStringByID("CHART_SWITCH_TYPE"); } }
        public static string COMMON_NOTIFY { get { return MultiLanguageManager.Instance.GetStringByID("COMMON_NOTIFY"); } }
        public static string COMMON_PHOTOCUT_SIZEMINIZESINGLEIMAGE { get { return MultiLanguageManager.Instance.GetStringByID("COMMON_PHOTOCUT_SIZEMINIZESINGLEIMAGE"); } }
        public static string COMMON_TEXTFONT_TIPS { get { return MultiLanguageManager.Instance.GetStringByID("COMMON_TEXTFONT_TIPS"); } }
        public static string Common_Action_When_Click { get { return MultiLanguageManager.Instance.GetStringByID("Common_Action_When_Click"); } }
        public static string Common_Apply { get { return MultiLanguageManager.Instance.GetStringByID("Common_Apply"); } }
        public static string Common_AutoPlay { get { return MultiLanguageManager.Instance.GetStringByID("Common_AutoPlay"); } }
        public static string Common_Cancel { get { return MultiLanguageManager.Instance.GetStringByID("Common_Cancel"); } }
        public static string Common_Confirm { get { return MultiLanguageManager.Instance.GetStringByID("Common_Confirm"); } }
        public static string Common_Continue { get { return MultiLanguageManager.Instance.GetStringByID("Common_Continue"); } }
        public static string Common_FirstFram_Display { get { return MultiLanguageManager.Instance.GetStringByID("Common_FirstFram_Display"); } }
        public static string Common_HideType_Display { get { return MultiLanguageManager.Instance.GetStringByID("Common_HideType_Display"); } }
        public static string Common_Paragraph { get { return MultiLanguageManager.Instance.GetStringByID("Common_Paragraph"); } }
        public static string Common_Sound_Off_Display { get { return MultiLanguageManager.Instance.GetStringByID("Common_Sound_Off_Display"); } }
        public static string CutImageTitle_CutByProportion { get { return MultiLanguageManager.Instance.GetStringByID("CutImageTitle_CutByProportion"); } }
        public static string CutImageTitle_CutByShape { get { return MultiLanguageManager.Instance.GetStringByID("CutImageTitle_CutByShape"); } }
        public static string CutImageTitle_CutOldSize { get { return MultiLanguageManager.Instance.GetStringByID("CutImageTitle_CutOldSize"); } }
        public static string CutImageTitle_CutSize16_9 { get { return MultiLanguageManager.Instance.GetStringByID("CutImageTitle_CutSize16_9"); } }
        public static string CutImageTitle_CutSize1_1 { get { return MultiLanguageManager.Instance.GetStringByID("CutImageTitle_CutSize1_1"); } }
        public static string CutImageTitle_CutSize4_3 { get { return MultiLanguageManager.Instance.GetStringByID("CutImageTitle_CutSize4_3"); } }
        public static string CutImage_BtnFreeCut { get { return MultiLanguageManager.Instance.GetStringByID("CutImage_BtnFreeCut"); } }
        public static string HINT_PLAYFROMFIRST_TITLE { get { return MultiLanguageManager.Instance.GetStringByID("HINT_PLAYFROMFIRST_TITLE"); } }
        public static string HorizontalLayout { get { return MultiLanguageManager.Instance.GetStringByID("HorizontalLayout"); } }
        public static string Image_CommonSizeLimit { get { return MultiLanguageManager.Instance.GetStringByID("Image_CommonSizeLimit"); } }
        public static string Image_GifResolutionLimit { get { return MultiLanguageManager.Instance.GetStringByID("Image_GifResolutionLimit"); } }
        public static string Image_InsertContinue { get { return MultiLanguageManager.Instance.GetStringByID("Image_InsertContinue"); } }
        public static string Image_ListLimit { get { return MultiLanguageManager.Instance.GetStringByID("Image_ListLimit"); } }
        public static string Load_Res_Error { get { return MultiLanguageManager.Instance.GetStringByID("Load_Res_Error"); } }
        public static string Load_Res_Error_Memory { get { return MultiLanguageManager.Instance.GetStringByID("Load_Res_Error_Memory"); } }
        public static string LowerAllLetter { get { return MultiLanguageManager.Instance.GetStringByID("LowerAllLetter"); } }
        public static string MenuBar_3dModel { get { return MultiLanguageManager.Instance.GetStringByID("MenuBar_3dModel"); } }
        public static string MenuBar_Audio { get { return MultiLanguageManager.Instance.GetStringByID("MenuBar_Audio"); } }
        public static string MenuBar_Chart { get { return MultiLanguageManager.Instance.GetStringByID("MenuBar_Chart"); } }
        public static string MenuBar_Formula { get { return MultiLanguageManager.Instance.GetStringByID("MenuBar_Formula"); } }
        public static string MenuBar_Image { get { return MultiLanguageManager.Instance.GetStringByID("MenuBar_Image"); } }
        public static string MenuBar_Movie { get { return MultiLanguageManager.Instance.GetStringByID("MenuBar_Movie"); } }
        public static string MenuBar_Open { get { return MultiLanguageManager.Instance.GetStringByID("MenuBar_Open"); } }
        public static string MenuBar_Shape { get { return MultiLanguageManager.Instance.GetStringByID("MenuBar_Shape"); } }
        public static string MenuBar_Table { get { return MultiLanguageManager.Instance.GetStringByID("MenuBar_Table"); } }
        public static string MenuBar_Text { get { return MultiLanguageManager.Instance.GetStringByID("MenuBar_Text"); } }
        public static string Menubar_HyperLink { get { return MultiLanguageManager.Instance.GetStringByID("Menubar_HyperLink"); } }
        public static string OptionBar_CommonSettings { get { return MultiLanguageManager.Instance.GetStringByID("OptionBar_CommonSettings"); } }
        public static string PAGE_THUMBNAIL_CHANGE_EFFECT { get { return MultiLanguageManager.Instance.GetStringByID("PAGE_THUMBNAIL_CHANGE_EFFECT"); } }
        public static string Paragraph_After { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_After"); } }
        public static string Paragraph_AlignBoth { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_AlignBoth"); } }
        public static string Paragraph_AlignLeft { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_AlignLeft"); } }
        public static string Paragraph_AlignRight { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_AlignRight"); } }
        public static string Paragraph_Alignment { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_Alignment"); } }
        public static string Paragraph_Before { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_Before"); } }
        public static string Paragraph_BeforeText { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_BeforeText"); } }
        public static string Paragraph_CM { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_CM"); } }
        public static string Paragraph_Center { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_Center"); } }
        public static string Paragraph_Common { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_Common"); } }
        public static string Paragraph_DoubleLineSpacing { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_DoubleLineSpacing"); } }
        public static string Paragraph_FixedValue { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_FixedValue"); } }
        public static string Paragraph_HangingIndentation { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_HangingIndentation"); } }
        public static string Paragraph_Indentation { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_Indentation"); } }
        public static string Paragraph_IndentationFirstLine { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_IndentationFirstLine"); } }
        public static string Paragraph_LB { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_LB"); } }
        public static string Paragraph_LineSpacing { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_LineSpacing"); } }
        public static string Paragraph_Metric { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_Metric"); } }
        public static string Paragraph_MultiLineSpacing { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_MultiLineSpacing"); } }
        public static string Paragraph_No { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_No"); } }
        public static string Paragraph_OneHalfLineSpacing { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_OneHalfLineSpacing"); } }
        public static string Paragraph_Scattered { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_Scattered"); } }
        public static string Paragraph_Setting { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_Setting"); } }
        public static string Paragraph_SingleRowSpacing { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_SingleRowSpacing"); } }
        public static string Paragraph_Spacing { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_Spacing"); } }
        public static string Paragraph_SpecailFormat { get { return MultiLanguageManager.Instance.GetStringByID("Paragraph_SpecailFormat"); } }
        public static string RM_MENUCONST_IMAGECUT { get { return MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_IMAGECUT"); } }
        public static string SETTING_AUTOBACKUP { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_AUTOBACKUP"); } }
        public static string SETTING_AUTOBACKUP_ENABLE { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_AUTOBACKUP_ENABLE"); } }
        public static string SETTING_AUTOBACKUP_SAVECOUNT { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_AUTOBACKUP_SAVECOUNT"); } }
        public static string SETTING_AUTOBACKUP_TIME_INTERVAL { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_AUTOBACKUP_TIME_INTERVAL"); } }
        public static string SETTING_AUTOBACKUP_TIME_MINUTES { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_AUTOBACKUP_TIME_MINUTES"); } }
        public static string SETTING_AUTOBACKUP_TIME_TIPS { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_AUTOBACKUP_TIME_TIPS"); } }
        public static string SETTING_AUTOBACKUP_TIME_TITLE { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_AUTOBACKUP_TIME_TITLE"); } }
        public static string SETTING_COMMON { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_COMMON"); } }
        public static string SETTING_COMMON_TEXT_RIGHT { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_COMMON_TEXT_RIGHT"); } }
        public static string SETTING_COMMON_TEXT_SELECT { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_COMMON_TEXT_SELECT"); } }
        public static string SETTING_COMMON_TEXT_TITLE { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_COMMON_TEXT_TITLE"); } }
        public static string SETTING_DOWNLOAD { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_DOWNLOAD"); } }
        public static string SETTING_DOWNLOAD_CACHE_CLEAR { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_DOWNLOAD_CACHE_CLEAR"); } }
        public static string SETTING_DOWNLOAD_CACHE_FAIL { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_DOWNLOAD_CACHE_FAIL"); } }
        public static string SETTING_DOWNLOAD_CACHE_SUCCESS { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_DOWNLOAD_CACHE_SUCCESS"); } }
        public static string SETTING_DOWNLOAD_CACHE_TITLE { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_DOWNLOAD_CACHE_TITLE"); } }
        public static string SETTING_DOWNLOAD_DIR_CHANGEDIR { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_DOWNLOAD_DIR_CHANGEDIR"); } }
        public static string SETTING_DOWNLOAD_DIR_CHOOSE { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_DOWNLOAD_DIR_CHOOSE"); } }
        public static string SETTING_DOWNLOAD_DIR_OPENDIR { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_DOWNLOAD_DIR_OPENDIR"); } }
        public static string SETTING_DOWNLOAD_DIR_TIP { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_DOWNLOAD_DIR_TIP"); } }
        public static string SETTING_DOWNLOAD_DIR_TITLE { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_DOWNLOAD_DIR_TITLE"); } }
        public static string SETTING_DOWNLOAD_DIR_WARNING { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_DOWNLOAD_DIR_WARNING"); } }
        public static string SETTING_LANGUAGE { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_LANGUAGE"); } }
        public static string SETTING_LANGUAGE_CHOOSE { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_LANGUAGE_CHOOSE"); } }
        public static string SETTING_RESOURCE { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_RESOURCE"); } }
        public static string SETTING_RESOURCE_CHOOSE { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_RESOURCE_CHOOSE"); } }
        public static string SETTING_SETTING { get { return MultiLanguageManager.Instance.GetStringByID("SETTING_SETTING"); } }
        public static string STR_IMAGE_CUT_CONTENT { get { return MultiLanguageManager.Instance.GetStringByID("STR_IMAGE_CUT_CONTENT"); } }
        public static string STR_IMAGE_CUT_TITLE { get { return MultiLanguageManager.Instance.GetStringByID("STR_IMAGE_CUT_TITLE"); } }
        public static string STR_PPT_NOT_SAVE_TIP { get { return MultiLanguageManager.Instance.GetStringByID("STR_PPT_NOT_SAVE_TIP"); } }
        public static string STR_UPDATE_PPT_NOT_SAVE_TIP { get { return MultiLanguageManager.Instance.GetStringByID("STR_UPDATE_PPT_NOT_SAVE_TIP"); } }
        public static string SmoothEffect_OnePage_Tips { get { return MultiLanguageManager.Instance.GetStringByID("SmoothEffect_OnePage_Tips"); } }
        public static string TIP_AcrossSliderToggle { get { return MultiLanguageManager.Instance.GetStringByID("TIP_AcrossSliderToggle").Replace("\\n", "\n"); } }
        public static string TIP_BackgroundToggle { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BackgroundToggle").Replace("\\n", "\n"); } }
        public static string TIP_BtnActionEffectSelection { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnActionEffectSelection").Replace("\\n", "\n"); } }
        public static string TIP_BtnAdd { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnAdd").Replace("\\n", "\n"); } }
        public static string TIP_BtnAddFile { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnAddFile").Replace("\\n", "\n"); } }
        public static string TIP_BtnAddNewPage { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnAddNewPage").Replace("\\n", "\n"); } }
        public static string TIP_BtnAddScale { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnAddScale").Replace("\\n", "\n"); } }
        public static string TIP_BtnBold { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnBold").Replace("\\n", "\n"); } }
        public static string TIP_BtnBorderFactor { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnBorderFactor").Replace("\\n", "\n"); } }
        public static string TIP_BtnClearBorder { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnClearBorder").Replace("\\n", "\n"); } }
        public static string TIP_BtnClearStyle { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnClearStyle").Replace("\\n", "\n"); } }
        public static string TIP_BtnCloseApp { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnCloseApp").Replace("\\n", "\n"); } }
        public static string TIP_BtnConnectPhone { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnConnectPhone").Replace("\\n", "\n"); } }
        public static string TIP_BtnCopy { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnCopy").Replace("\\n", "\n"); } }
        public static string TIP_BtnCut { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnCut").Replace("\\n", "\n"); } }
        public static string TIP_BtnDecScale { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnDecScale").Replace("\\n", "\n"); } }
        public static string TIP_BtnDecreaseFontSize { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnDecreaseFontSize").Replace("\\n", "\n"); } }
        public static string TIP_BtnFiletransfer { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnFiletransfer").Replace("\\n", "\n"); } }
        public static string TIP_BtnHideEdit { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnHideEdit").Replace("\\n", "\n"); } }
        public static string TIP_BtnIncreaseFontSize { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnIncreaseFontSize").Replace("\\n", "\n"); } }
        public static string TIP_BtnInsertChart { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnInsertChart").Replace("\\n", "\n"); } }
        public static string TIP_BtnItalic { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnItalic").Replace("\\n", "\n"); } }
        public static string TIP_BtnMaxmize { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnMaxmize").Replace("\\n", "\n"); } }
        public static string TIP_BtnMinimize { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnMinimize").Replace("\\n", "\n"); } }
        public static string TIP_BtnNormalScale { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnNormalScale").Replace("\\n", "\n"); } }
        public static string TIP_BtnOpen { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnOpen").Replace("\\n", "\n"); } }
        public static string TIP_BtnPaste { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnPaste").Replace("\\n", "\n"); } }
        public static string TIP_BtnPlayFirst { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnPlayFirst").Replace("\\n", "\n"); } }
        public static string TIP_BtnRedo { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnRedo").Replace("\\n", "\n"); } }
        public static string TIP_BtnSave { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnSave").Replace("\\n", "\n"); } }
        public static string TIP_BtnShadow { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnShadow").Replace("\\n", "\n"); } }
        public static string TIP_BtnShowEdit { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnShowEdit").Replace("\\n", "\n"); } }
        public static string TIP_BtnStrike { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnStrike").Replace("\\n", "\n"); } }
        public static string TIP_BtnSub { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnSub").Replace("\\n", "\n"); } }
        public static string TIP_BtnTransition { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnTransition").Replace("\\n", "\n"); } }
        public static string TIP_BtnUnderline { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnUnderline").Replace("\\n", "\n"); } }
        public static string TIP_BtnUndo { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnUndo").Replace("\\n", "\n"); } }
        public static string TIP_BtnWindowmize { get { return MultiLanguageManager.Instance.GetStringByID("TIP_BtnWindowmize").Replace("\\n", "\n"); } }
        public static string TIP_DropdownChangeCase { get { return MultiLanguageManager.Instance.GetStringByID("TIP_DropdownChangeCase").Replace("\\n", "\n"); } }
        public static string TIP_DropdownFontDirection { get { return MultiLanguageManager.Instance.GetStringByID("TIP_DropdownFontDirection").Replace("\\n", "\n"); } }
        public static string TIP_DropdownKerning { get { return MultiLanguageManager.Instance.GetStringByID("TIP_DropdownKerning").Replace("\\n", "\n"); } }
        public static string TIP_EditBackgroundPanel { get { return MultiLanguageManager.Instance.GetStringByID("TIP_EditBackgroundPanel").Replace("\\n", "\n"); } }
        public static string TIP_HideOnPlayToggle { get { return MultiLanguageManager.Instance.GetStringByID("TIP_HideOnPlayToggle").Replace("\\n", "\n"); } }
        public static string TIP_HidePlayerToggle { get { return MultiLanguageManager.Instance.GetStringByID("TIP_HidePlayerToggle").Replace("\\n", "\n"); } }
        public static string TIP_Insert3DChart { get { return MultiLanguageManager.Instance.GetStringByID("TIP_Insert3DChart").Replace("\\n", "\n"); } }
        public static string TIP_Insert3DModel { get { return MultiLanguageManager.Instance.GetStringByID("TIP_Insert3DModel").Replace("\\n", "\n"); } }
        public static string TIP_InsertAudio { get { return MultiLanguageManager.Instance.GetStringByID("TIP_InsertAudio").Replace("\\n", "\n"); } }
        public static string TIP_InsertHyperlink { get { return MultiLanguageManager.Instance.GetStringByID("TIP_InsertHyperlink").Replace("\\n", "\n"); } }
        public static string TIP_InsertImage { get { return MultiLanguageManager.Instance.GetStringByID("TIP_InsertImage").Replace("\\n", "\n"); } }
        public static string TIP_InsertMath { get { return MultiLanguageManager.Instance.GetStringByID("TIP_InsertMath").Replace("\\n", "\n"); } }
        public static string TIP_InsertShape { get { return MultiLanguageManager.Instance.GetStringByID("TIP_InsertShape").Replace("\\n", "\n"); } }
        public static string TIP_InsertTable { get { return MultiLanguageManager.Instance.GetStringByID("TIP_InsertTable").Replace("\\n", "\n"); } }
        public static string TIP_InsertText { get { return MultiLanguageManager.Instance.GetStringByID("TIP_InsertText").Replace("\\n", "\n"); } }
        public static string TIP_InsertVedio { get { return MultiLanguageManager.Instance.GetStringByID("TIP_InsertVedio").Replace("\\n", "\n"); } }
        public static string TIP_InsertWordCloud { get { return MultiLanguageManager.Instance.GetStringByID("TIP_InsertWordCloud").Replace("\\n", "\n"); } }
        public static string TIP_LoopToggle { get { return MultiLanguageManager.Instance.GetStringByID("TIP_LoopToggle").Replace("\\n", "\n"); } }
        public static string TIP_LoopToggle_V { get { return MultiLanguageManager.Instance.GetStringByID("TIP_LoopToggle_V").Replace("\\n", "\n"); } }
        public static string TIP_MoveStep { get { return MultiLanguageManager.Instance.GetStringByID("TIP_MoveStep").Replace("\\n", "\n"); } }
        public static string TIP_MoveStepLeft { get { return MultiLanguageManager.Instance.GetStringByID("TIP_MoveStepLeft").Replace("\\n", "\n"); } }
        public static string TIP_MoveStepRight { get { return MultiLanguageManager.Instance.GetStringByID("TIP_MoveStepRight").Replace("\\n", "\n"); } }
        public static string TIP_NoneStyleToggle { get { return MultiLanguageManager.Instance.GetStringByID("TIP_NoneStyleToggle").Replace("\\n", "\n"); } }
        public static string TIP_PlayModePanel { get { return MultiLanguageManager.Instance.GetStringByID("TIP_PlayModePanel").Replace("\\n", "\n"); } }
        public static string TIP_PlayModePanel_V { get { return MultiLanguageManager.Instance.GetStringByID("TIP_PlayModePanel_V").Replace("\\n", "\n"); } }
        public static string TIP_RotateByXAxis { get { return MultiLanguageManager.Instance.GetStringByID("TIP_RotateByXAxis").Replace("\\n", "\n"); } }
        public static string TIP_RotateByXAxisDown { get { return MultiLanguageManager.Instance.GetStringByID("TIP_RotateByXAxisDown").Replace("\\n", "\n"); } }
        public static string TIP_RotateByXAxisUp { get { return MultiLanguageManager.Instance.GetStringByID("TIP_RotateByXAxisUp").Replace("\\n", "\n"); } }
        public static string TIP_RotateByYAxis { get { return MultiLanguageManager.Instance.GetStringByID("TIP_RotateByYAxis").Replace("\\n", "\n"); } }
        public static string TIP_RotateByYAxisDown { get { return MultiLanguageManager.Instance.GetStringByID("TIP_RotateByYAxisDown").Replace("\\n", "\n"); } }
        public static string TIP_RotateByYAxisUp { get { return MultiLanguageManager.Instance.GetStringByID("TIP_RotateByYAxisUp").Replace("\\n", "\n"); } }
        public static string TIP_RotateByZAxis { get { return MultiLanguageManager.Instance.GetStringByID("TIP_RotateByZAxis").Replace("\\n", "\n"); } }
        public static string TIP_RotateByZAxisLeft { get { return MultiLanguageManager.Instance.GetStringByID("TIP_RotateByZAxisLeft").Replace("\\n", "\n"); } }
        public static string TIP_RotateByZAxisRight { get { return MultiLanguageManager.Instance.GetStringByID("TIP_RotateByZAxisRight").Replace("\\n", "\n"); } }
        public static string TIP_SelectColor { get { return MultiLanguageManager.Instance.GetStringByID("TIP_SelectColor").Replace("\\n", "\n"); } }
        public static string TIP_ShowTypePanel { get { return MultiLanguageManager.Instance.GetStringByID("TIP_ShowTypePanel").Replace("\\n", "\n"); } }
        public static string TIP_Slider { get { return MultiLanguageManager.Instance.GetStringByID("TIP_Slider").Replace("\\n", "\n"); } }
        public static string TIP_SliderScale { get { return MultiLanguageManager.Instance.GetStringByID("TIP_SliderScale").Replace("\\n", "\n"); } }
        public static string TIP_SwitchEffectToggle { get { return MultiLanguageManager.Instance.GetStringByID("TIP_SwitchEffectToggle").Replace("\\n", "\n"); } }
        public static string TIP_UITextFontSize { get { return MultiLanguageManager.Instance.GetStringByID("TIP_UITextFontSize").Replace("\\n", "\n"); } }
        public static string TIP_UITextFontStyle { get { return MultiLanguageManager.Instance.GetStringByID("TIP_UITextFontStyle").Replace("\\n", "\n"); } }
        public static string TIP_WindowPlayLabel { get { return MultiLanguageManager.Instance.GetStringByID("TIP_WindowPlayLabel").Replace("\\n", "\n"); } }
        public static string TitleBar_About { get { return MultiLanguageManager.Instance.GetStringByID("TitleBar_About"); } }
        public static string TitleBar_CheckUpdate { get { return MultiLanguageManager.Instance.GetStringByID("TitleBar_CheckUpdate"); } }
        public static string TitleBar_ContractUs { get { return MultiLanguageManager.Instance.GetStringByID("TitleBar_ContractUs"); } }
        public static string TitleBar_RestoreBackup { get { return MultiLanguageManager.Instance.GetStringByID("TitleBar_RestoreBackup"); } }
        public static string TitleBar_Save { get { return MultiLanguageManager.Instance.GetStringByID("TitleBar_Save"); } }
        public static string TitleBar_SaveOther { get { return MultiLanguageManager.Instance.GetStringByID("TitleBar_SaveOther"); } }
        public static string TitleBar_UpdateLog { get { return MultiLanguageManager.Instance.GetStringByID("TitleBar_UpdateLog"); } }
        public static string UpperAllLetter { get { return MultiLanguageManager.Instance.GetStringByID("UpperAllLetter"); } }
        public static string UpperFirstLetter { get { return MultiLanguageManager.Instance.GetStringByID("UpperFirstLetter"); } }
        public static string UpperFirstLetterPerWord { get { return MultiLanguageManager.Instance.GetStringByID("UpperFirstLetterPerWord"); } }
        public static string UpperLowerConvert { get { return MultiLanguageManager.Instance.GetStringByID("UpperLowerConvert"); } }
        public static string VerticalLayout { get { return MultiLanguageManager.Instance.GetStringByID("VerticalLayout"); } }

        /// <summary>
        /// 界面语言设置值转为语言表名（即 MultiLanguageManager.CurrentLanguageType）。
        /// </summary>
        public static string ConvertLanguage(LanguageType type)
        {
            return type.ToString();
        }
    }
}

/*
 * Collects the fixed strings and offsets that the component shares: file type names and
 * extensions, resource paths for prefabs, textures, materials and cursors, tag names, asset bundle
 * names, undo and change keys, and config file locations. The only logic is in the static
 * initializers near the end, which combine Unity and system folder paths into absolute locations.
 * They run once, no later than the first read of a static field. Most members are const, and the
 * compiler copies their values into every caller. The static string members are ordinary fields,
 * so they can be reassigned while the program runs, and every later reader then sees the new
 * value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EmojiPanelComponent
{
    /// <summary>
    /// Holds only static members. Reading a const never runs the static initializers, because its
    /// value is already compiled into the caller, but reading any static field does.
    /// </summary>
    public class StrDef
    {
        /// <summary>
        /// X_OFFSET and Y_OFFSET hold the same value, 15f, but are separate constants, so one axis
        /// can change without the other; every caller that inlined the old value must be
        /// recompiled.
        /// </summary>
        public const float X_OFFSET = 15f;

        public const float Y_OFFSET = 15f;
        /// <summary>
        /// The two Z offsets have opposite signs: inserting moves along positive Z by 1, parsing
        /// moves along negative Z by a twentieth of that distance, 0.05.
        /// </summary>
        public const float Insert_ZOFFSET = 1f;//生成对象时Z轴偏移量
        public const float Parse_ZOFFSET = -0.05f;//解析生成对象时Z轴偏移量
        /// <summary>
        /// Each file type has a bare name and an extension that is the same name with a leading
        /// dot, for example "3dpx" and ".3dpx"; edit both members of a pair together so they stay
        /// consistent.
        /// </summary>
        public const string File_3DPX = "3dpx"; // 3dpx类型文件名
        public const string File_3DPX_Extension = ".3dpx"; //3dpx类型文件扩展名
        public const string File_PPTX = "pptx";  //pptx类型文件名
        public const string File_PPTX_Extension = ".pptx"; //pptx类型文件扩展名
        public const string File_PPT = "ppt";  //ppt类型文件名
        public const string File_PPT_Extension = ".ppt"; //ppt类型文件扩展名
        public const string File_FODP = "fodp";  //fodp类型文件名
        public const string File_FODP_Extension = ".fodp"; //fodp类型文件扩展名

        /// <summary>
        /// The config card and card types follow the same name plus dot-extension pairing; the card
        /// extension member repeats Card in its name, but its value is simply ".card".
        /// </summary>
        public const string File_Config_Card = "3dcp";//配置卡片文件名
        public const string File_Config_Card_Extension = ".3dcp";//配置卡片文件扩展名


        public const string File_Card = "card";//教页式课件
        public const string File_Card_Card_Extension = ".card";//教页式课件扩展名



        // prefab
        public const string PFB_TIP_TEXT = "UI/Dialog/UITipText"; // 字符串提示
        // tooltip 图片
        public const string TEXTURE_TOGGLE_OFF = "EduCourse/Texture/btn_我的网盘_nor";
        /// <summary>
        /// The ON and OFF toggle textures share the EduCourse/Texture folder, and their file names
        /// contain non-ASCII text that has to be kept exactly for the lookup to succeed.
        /// </summary>
        public const string TEXTURE_TOGGLE_ON = "EduCourse/Texture/btn_教育资源库_nor";
        /// <summary>
        /// Holds only the dot and extension; none of the prefab paths in this class carry it, so it
        /// has to be appended wherever a full file name is needed.
        /// </summary>
        public const string PREFAB_EXTENTION = ".prefab";//prefab文件扩展名
        /// <summary>
        /// Right panel prefab paths share the prefix UI/UIRightPanel/RightMenuPanel/ followed by a
        /// feature folder, with no leading slash and no extension.
        /// </summary>
        public const string PFB_RIGHT_PANEL_IMAGEWALL
                                    = "UI/UIRightPanel/RightMenuPanel/Photo/PhotoWallPanel";
        // 动画界面
        public const string PFB_RIGHT_PANEL_ANIMATION
                                    = "UI/UIRightPanel/RightMenuPanel/Animation/AnimationPanel";
        // 图形功能面板
        public const string PFB_RIGHT_PANEL_SHAPE
                                    = "UI/UIRightPanel/RightMenuPanel/Shape/ShapeExpandPart";
        // 表格功能面板
        public const string PFB_RIGHT_PANEL_TABLE
                                    = "UI/UIRightPanel/RightMenuPanel/Table2D/TableExpandPart";
        // 图表功能面板
        public const string PFB_RIGHT_PANEL_CHART
                                    = "UI/UIRightPanel/RightMenuPanel/EditChart/ChartEdit";

        public const string PFB_RIGHT_PANEL_TEXTOUTLINT
                                    = "UI/UIRightPanel/RightMenuPanel/TextOutLine/TextEditPanel";

        // 课程资源库-课包预览界面
        public const string PFB_WORDCARDPREVIEW
                                    = "UI/UIRightPanel/EduResLibrary/WordCardPreview";
        // 课程资源库-学科工具预览界面
        public const string PFB_SUBJECTTOOLPREVIEW
                                    = "UI/UIRightPanel/EduResLibrary/SubjectToolPreview";

        // Web UI Prefab
        public const string PFB_LOADINGUI //读条界面Loading
                                    = "Cef/Prefabs/Loading";
        /// <summary>
        /// The loading, web and card web prefabs are rooted at Cef/Prefabs rather than UI/ or
        /// Prefab/, so they resolve from a different folder than the panels around them.
        /// </summary>
        public const string PFB_WEBCOMPONENT // Web界面 （教育资源库教师端）
                                    = "Cef/Prefabs/WebUIRaw";
        public const string PFB_WORDCARDWEBCOMPONENT // Web界面 （课程包预览）
                                    = "Cef/Prefabs/WebUIRawCard";
        // 资源预览菜单部分
        public const string PFB_RESOURCEPREVIEW
                                    = "Prefab/EduCourse/UIResourcePreviewMenu";
        // 资源库-教育资源库-素材类型
        public const string PFB_TYPEITEM
                                    = "UI/UIRightPanel/EduResLibrary/TypeItem";

        //加载更多
        public const string PFB_LOADMORE
                                    = "UI/UIRightPanel/EduResLibrary/LoadMore";

        // 资源库-教育资源库-素材类型-type对象集
        public const string PFB_RESOURCEITEM
                                    = "UI/UIRightPanel/EduResLibrary/ResourceItem";
        // 资源库-教育资源库-素材类型-type对象集
        public const string PFB_VRRESOURCEITEM
                                    = "UI/UIRightPanel/EduResLibrary/VRResourceItem";
        /// <summary>
        /// The VL prefabs share the EduResLibrary folder with the resource items above; this one's
        /// value ends in VLResTypeButton rather than an Item file name.
        /// </summary>
        public const string PFB_VLRESTYPEITEM
                                    = "UI/UIRightPanel/EduResLibrary/VLResTypeButton";
        public const string PFB_VLTYPEITEM
                                    = "UI/UIRightPanel/EduResLibrary/VLTypeItem";

        public const string PFB_VLSUBTYPEITEM
                                    = "UI/UIRightPanel/EduResLibrary/VLSubTypeItem";
        public const string PFB_VLBUTTONITEM
                                    = "UI/UIRightPanel/EduResLibrary/VLButtonItem";
        //房子
        public const string PFB_PAGE_HOUSE= "Prefab/PageHouse";


        /// <summary>
        /// Item prefabs are addressed relative to an Item/ root; the photo wall raw image and
        /// canvas entries resolve to PhotoWallRawImage and Canvas, without the Item prefix in the
        /// file name.
        /// </summary>
        public const string PFB_ITEM_IMAGE = "Item/ItemImage";
        public const string PFB_ITEM_VRCOURSE = "Item/ItemVRCourse";
        public const string PFB_ITEM_BACKIMAGE = "Item/ItemBackImage";
        public const string PFB_ITEM_PHOTOWALL = "Item/ItemPhotoWall";
        public const string PFB_ITEM_PHOTOWALLRAWIMAGE = "Item/PhotoWallRawImage";
        public const string PFB_ITEM_CANCAS = "Item/Canvas";
        public const string PFB_ITEM_SYMBOLITEM = "Item/SymbolItem";
        public const string PFB_ITEM_SYMBOLVIEWITEM = "Item/SymbolViewItem";
        public const string PFB_ITEM_SYMBOLPANELITEM = "Item/SymbolListPanelItem";
        /// <summary>
        /// Sits among the Item entries but points into UI/UITopPanel, so it resolves from the UI
        /// tree and not from Item/.
        /// </summary>
        public const string PFB_UI_FONTSTYLE_DROPDOWN_SPLIT = "UI/UITopPanel/UIDropdownSplitItem";

        /// <summary>
        /// The web view prefab is under Prefab/WebSys, while the media items next to it use Item/,
        /// so the roots differ even within this group.
        /// </summary>
        public const string PFB_ITEM_WEBVIEW = "Prefab/WebSys/WebView";
        public const string PFB_ITEM_VIDEO = "Item/ItemVideo";
        public const string PFB_ITEM_AUDIO = "Item/ItemAudio";
        public const string PFB_ITEM_VRVideo = "Item/ItemVRVideo";
        public const string PFB_ITEM_PIECHART = "Item/ItemPieChart";
        public const string PFB_ITEM_BARGRAPH = "Item/ItemBarGraph";
        public const string PFB_ITEMCloneImage = "Item/ItemCloneImage";

        public const string PFB_ClickEff = "Prefab/Particle/PageHouseClickEff";
        // 3d编辑对象前缀
        public const string PFB_UI_PATHHEAD = "Assets/DynamicRes/UI/";

        /// <summary>
        /// The three handle prefabs share Prefab/Handles; the rotation prefab file is written
        /// ROTATIONHandle in upper case, and a case-sensitive lookup must match that exactly.
        /// </summary>
        public const string PFB_POSITION_HANDLE = "Prefab/Handles/PositionHandle"; // 移动控件
        public const string PFB_SCALE_HANDLE = "Prefab/Handles/ScaleHandle"; // 缩放控件
        public const string PFB_ROTATION_HANDLE = "Prefab/Handles/ROTATIONHandle"; // 旋转控件
        public const string PFB_ContextMenuItem = "UI/ContextMenu/ContextMenuItem"; // 右键菜单Item
        public const string PFB_ContextMenuSplitLine = "UI/ContextMenu/ContextMenuSplitLine"; // 右键菜单Line
        public const string PFB_2DPPTStencil = "Prefab/2DPPTStencil"; // 2D场景
        public const string PFB_DragArea = "UI/DragArea";
        public const string PFB_WeatherSystem = "WeatherSystem/WeatherSystem"; //天气系统
        public const string PFB_LIST_BAR_GROUP = "UI/ListBarGroup"; //List
        public const string PFB_LIST_BAR_ITEM = "UI/ListBarItem"; //List
        public const string PFB_LIST_SCENE_BAR_ITEM = "UI/ListSceneBarItem";//按页列表列表Item
        public const string PFB_LIST_BAR = "UI/ListBar"; //List
        public const string PFB_SENIOR_ACTION = "UI/MenuBar/Action/SeniorAction";//运动轨迹

        public const string PFB_ITEM_Exercises = "Item/ItemExercises";
        public const string PFB_ITEM_WORDCARD = "Item/ItemWordCard";

        public const string PFB_COURSE_PREVIEW = "UI/UIRightPanel/EduResLibrary/CoursePreview";
        //电子书预览
        public const string PFB_EBOOK_PREVIEW = "UI/UIRightPanel/EduResLibrary/EbookPreview";
        //电子书-全屏播放
        public const string PFB_EBOOK_SCREEN_PREVIEW = "UI/UIRightPanel/EduResLibrary/EbookScreenPreview";
        // 学科工具预览界面
        public const string PFB_SUBJECT_TOOL
                                    = "UI/UIRightPanel/EduResLibrary/SubjectToolMore";
        // 图片媒体库界面
        public const string PFB_MEDIAIMAGE_PREVIEW
                                    = "UI/UIRightPanel/EduResLibrary/MediaImagePreview";
        // 视频媒体库界面
        public const string PFB_MEDIAVIDEO_PREVIEW
                                    = "UI/UIRightPanel/EduResLibrary/MediaVideoPreview";
        // PPT模板界面
        public const string PFB_PPTMODEL_PREVIEW
                                    = "UI/UIRightPanel/EduResLibrary/PPTModelPreview";
        // 3D模型库界面
        public const string PFB_THREEDMODEL_PREVIEW
                                    = "UI/UIRightPanel/EduResLibrary/ThreeDModelPreview";
        // VR课件预览界面
        public const string PFB_VRRESOURCE_PREVIEW
                                    = "UI/UIRightPanel/EduResLibrary/VRResourcePreview";

        /// <summary>
        /// Unlike most preview prefabs, which sit in EduResLibrary, this one is under
        /// UI/Dialog/EduCourse.
        /// </summary>
        public const string PFB_PREVIEW_ITEM
                                    = "UI/Dialog/EduCourse/PreviewItem";

        /// <summary>
        /// Chart prefabs come from two roots: menu pieces under Chart/ChartMenu, and colour and
        /// table editors under the right menu EditChart folder.
        /// </summary>
        public const string PFB_CHART_PREVIEW_MASK = "Chart/ChartMenu/ChartPreviewMask";
        public const string PFB_CHART_TABLE_FORMAT_ITEM = "UI/UIRightPanel/RightMenuPanel/EditChart/ChangeFormatItem";
        // 图形图表颜色单元格
        public const string PFB_CHART_COLOR_ITEM = "UI/UIRightPanel/RightMenuPanel/EditChart/ColorItem";
        // 图形图表表格skin-行
        public const string PFB_CHART_TABLE_ROW_ITEM = "UI/UIRightPanel/RightMenuPanel/EditChart/ChartRow";
        // 图形图表表格skin-单元格
        public const string PFB_CHART_TABLE_CELL_ITEM = "UI/UIRightPanel/RightMenuPanel/EditChart/ChartTableCell";
        public const string PFB_CHART_FORMAT_ITEM = "Chart/ChartMenu/ChartFormatItem";
        public const string PFB_CHART_PAGE_BUTTON = "Chart/ChartMenu/PageButton";


        /// <summary>
        /// The two page number prefabs are told apart only by the Nor and Pre suffixes after the
        /// hyphen in the file name.
        /// </summary>
        public const string PFB_CHART_INSERT_PAGENUM_NOR = "Chart/PageNum-Nor";
        public const string PFB_CHART_INSERT_PAGENUM_PRE = "Chart/PageNum-Pre";


        public const string PFB_CHART_TABLE_COLUMN_ROW = "UI/UIRightPanel/RightMenuPanel/EditChart/ChartColumnRow";
        // 图形图表表格skin-单元格
        public const string PFB_CHART_TABLE_COLUMN_CELL = "UI/UIRightPanel/RightMenuPanel/EditChart/ChartTableColumnCell";

        public const string PFB_PHOTOWALL_SELECTION_BOX = "UI/UIRightPanel/RightMenuPanel/Photo/SelectionBox";

        //拖拽文件目录
        public const string PFB_DRAGEXTERNALFILEITEM = "Item/ItemDragExternalFile";


        public const string PFB_TEXT_BACKGROUND_IMAGE = "Item/TextBackgroundImage";
        public const string PFB_TEXT_BACKGROUND_IMAGE_ITEM = "UI/UIRightPanel/RightMenuPanel/TextOutLine/TextBackImageItem";
        /// <summary>
        /// Default stencil and skybox are given as extensionless paths; the skybox path repeats the
        /// IslandSky folder name as the asset name.
        /// </summary>
        public const string DefaultStencilAll = "Stencil/all";//默认场地
        public const string DefaultSkybox = "Skybox/IslandSky/IslandSky";//默认天空盒
        /// <summary>
        /// When these values are used as GameObject tags, Unity matches them case-sensitively, and
        /// assigning a tag that is not defined in the project's tag list throws.
        /// </summary>
        public const string TAG_AXIS = "Axis";
        public const string TAG_CANVAS = "Canvas"; // 2D界面canvas的TAG 将 2d平面层与3D平面层留出
        public const string TAG_LaunchCanvas = "LaunchCanvas"; // 播放模式下的2d界面canvas的TAG 将 2d平面层与3D平面层留出
        public const string TAG_PAGE_ITEM = "PageItem";
        public const string TAG_EDIT_INPUT_FIELD = "EditInputField";
        public const string TAG_Page = "Page";

        public const string TAG_Color = "Color";

        /// <summary>
        /// Config file paths are relative, use forward slashes and end in .ini; the base directory
        /// they are resolved against is not part of the value.
        /// </summary>
        public const string PATH_DIALOGDEF = "Config/UIDialog.ini";
        public const string PATH_ACTIONUNIT = "Config/ActionUnit.ini";
        /// <summary>
        /// Directory prefixes such as this one end in a slash, so a file name can be appended by
        /// plain concatenation; PATH_FILLING_TEXTURE_FOLDER has no trailing slash and needs a
        /// separator added.
        /// </summary>
        public const string Path_MenuBarPfb = "UI/MenuBar/";
        public const string PATH_DEFAULT_ACTION = "Config/DefaultAction.ini";
        public const string PATH_DEFAULT_PAGEACTION = "Config/DefaultPageAction.ini";
        public const string PATH_SWITCH_PAGE = "Config/SwitchPage.ini";
        public const string PATH_ACTION = "Config/Actions/";
        /// <summary>
        /// A bare folder name, with neither a trailing slash nor an extension.
        /// </summary>
        public const string PATH_SOUND = "Sound";
        public const string PATH_STENCIL_CONFIG = "Config/Stencil.ini"; // 场景路径
        public const string STR_ZIP_PWD = ""; // 密码解压
        public const string STR_EDITTYPE_PFB_PATH = "UI/CustomEditItem/";
        public const string SOUND_CAMERAPos = "CameraPos"; // 音效--照相机位置
        public const string PATH_SCENE_THEME = "Config/SceneTheme.ini";
        /// <summary>
        /// Static rather than const, like the shape, geometry and subject symbol paths below, so
        /// its value is read at runtime and can be reassigned by any code.
        /// </summary>
        public static string PATH_EFFECT_Config = "Config/Effect_Config.ini";
        public const string PATH_PAINT_BRUSH = "PlayModeTool/PaintBrushColor.ini";
        public const string PATH_LIGHT_FX = "UI/Dialog/SceneTheme/UI";
        public static string PATH_SHAPE_CONFIG = "Shape/Shape.ini";
        public static string PATH_GEOMETRY_CONFIG = "Config/Geometry.ini";
        public static string PATH_SUBJECTSYMBOL_CONFIG = "SubjectSymbols/";
        public const string PATH_DEFAULT_UI_Material = "Logo/DefaultUIMaterial";

        /// <summary>
        /// Material paths carry no extension; the chart material paths below are static fields that
        /// can change at runtime, while the 3D text ones are const.
        /// </summary>
        public const string PATH_3DTEXT_BG = "Materials/3DTextBackground";
        public const string PATH_3DTEXT_HIGHTLIGHT = "Materials/3DTextHightlight";
        public static string PATH_IMAGE_MASK_MATERIAL = "Materials/MaskEffect/CircleMaskMt";
        public static string PATH_CHART_AXIS_MATERIAL = "Materials/Chart/AixsMaterial";
        public static string PATH_CHART_GRADIENT_MATERIAL = "Materials/Chart/ChartGradientMaterial";
        public static string PATH_CHART_GRADIENT_NO_GLOSS_MATERIAL = "Materials/Chart/ChartGradientNoGlossMaterial";
        public static string PATH_CHART_TEXTURE_MATERIAL = "Materials/Chart/ChartTextureMaterial";
        public static string PATH_PIE_CHART_COLOR_MATERIAL = "Materials/Chart/PieChartColorMaterial";
        public static string PATH_LINE_CHART_COLOR_MATERIAL = "Materials/Chart/LineChartColorMaterial";
        public static string PATH_HISTOGRAM_COLOR_MATERIAL = "Materials/Chart/HistogramColorMaterial";

        // 鼠标指针
        // UI
        public const string PATH_CURSOR_FORMAT_BRUSH = "Cursor/Cursor_Format_Brush";
        /// <summary>
        /// All cursor textures live under Cursor/, but the names follow several patterns (Cursor_
        /// prefix, aero_ prefix, lower-case names), so a cursor path cannot be built from a single
        /// rule.
        /// </summary>
        public const string PATH_CURSOR_FORMAT_BRUSH_ALL = "Cursor/Cursor_Format_Brush_ALL";
        public const string PATH_CURSOR_CREATE_TEXT_H = "Cursor/Cursor_Create_Text_H";
        public const string PATH_CURSOR_CREATE_TEXT_V = "Cursor/Cursor_Create_Text_V";
        public const string PATH_CURSOR_CROSS = "Cursor/Cursor_Cross";
        public const string PATH_CURSOR_INPUT_HORIZONTAL = "Cursor/Cursor_Input_H";
        public const string PATH_CURSOR_INPUT_VERTICAL = "Cursor/Cursor_Input_V";
        public const string PATH_CURSOR_INPUT_DRAG = "Cursor/Cursor_Input_Drag";
        public const string PATH_CURSOR_FORBID = "Cursor/Cursor_Forbid";

        /// <summary>
        /// PATH_CURSOR_HANDMOUSE and PATH_CURSOR_MOUSENCTRL carry the same comment but point at
        /// different files, aero_link and cursor_mousenctrl.
        /// </summary>
        public const string PATH_CURSOR_HANDMOUSE = "Cursor/aero_link"; // 手型
        public const string PATH_CURSOR_MOUSENCTRL = "Cursor/cursor_mousenctrl"; // 手型
        public const string PATH_CURSOR_VERTICAL_ARROW = "Cursor/aero_ns"; // 竖向箭头
        public const string PATH_CURSOR_NOAVAIL = "Cursor/aero_unavail"; // 不可用状态

        public const string PATH_CURSOR_ERASER = "Cursor/Eraser";

        public const string PATH_CURSOR_ARROW = "Cursor/Cursor_arrow";

        public const string PATH_CURSOR_HORIZONTAL = "Cursor/Cursor_horizontal";
        public const string PATH_CURSOR_VERTICAL = "Cursor/Cursor_vertical";
        //插入表格缩放
        public const string PATH_CURSOR_Table = "Cursor/Cursor_Table";

        public static string PATH_EFFECT_CAMERA_PATH = "Effects/EffectCameraPath/CameraPath";

        //path protected
        public const string PATH_LINE_HORIZONTAL_DOTTED = "UI/Card/bg_卡片区域"; // 虚线框激活底帽 横 虚线   
        /// <summary>
        /// The horizontal and vertical dotted-line paths differ only by the trailing " 1" in the
        /// file name, including its space.
        /// </summary>
        public const string PATH_LINE_VERTICAL_DOTTED = "UI/Card/bg_卡片区域 1"; // 虚线框激活底帽 竖 虚线
        public const string PATH_LINE_HORIZONTAL = "Form/UISprite/HorizontalLine"; // 字体颜色区域设定 横线
        public const string PATH_LINE_VERTICAL = "Form/UISprite/verticalLine"; // 字体颜色区域设定 竖线
        /// <summary>
        /// Shares the vertical line comment but points at BigLine in the same Form/UISprite folder.
        /// </summary>
        public const string PATH_LINE_Big = "Form/UISprite/BigLine"; // 字体颜色区域设定 竖线

        /// <summary>
        /// Unlike the extensionless resource paths, the gradient colour and filling texture paths
        /// include the .json extension.
        /// </summary>
        public static string PATH_GRADIENT_COLOR = "GradientColor/GradientColor.json";

        public static string PATH_FILLING_TEXTURE = "FillingTexture/FillingTexture.json";
        /// <summary>
        /// Folder name only, with no trailing slash, so a separator is needed before appending a
        /// file name, for example "FillingTexture" + "/" + name.
        /// </summary>
        public static string PATH_FILLING_TEXTURE_FOLDER = "FillingTexture";
        public const string PATH_DEFAULTBACKIMG = "DefaultBackImgPath";
        public const string PATH_DASH_LINE_MATERIAL = "Materials/DashLine";
        public const string PATH_TRANSPARENT_BACKIMAGE = "CommonTexture/Transparent";

        /// <summary>
        /// The gizmo textures form a grid of three tools (scale, rotate, move) by four states
        /// (normal, hover, click, Gray); Gray is capitalized unlike the other states, so paths
        /// built from a state name must keep that case.
        /// </summary>
        public static string PATH_GIZMO_SCALE_NORMAL_TEXTURE = "GizmoMenu/gizmo_scale_normal";
        public static string PATH_GIZMO_SCALE_HOVER_TEXTURE = "GizmoMenu/gizmo_scale_hover";
        public static string PATH_GIZMO_SCALE_CLICK_TEXTURE = "GizmoMenu/gizmo_scale_click";
        public static string PATH_GIZMO_SCALE_GRAY_TEXTURE = "GizmoMenu/gizmo_scale_Gray";

        public static string PATH_GIZMO_ROTATE_NORMAL_TEXTURE = "GizmoMenu/gizmo_rotate_normal";
        public static string PATH_GIZMO_ROTATE_HOVER_TEXTURE = "GizmoMenu/gizmo_rotate_hover";
        public static string PATH_GIZMO_ROTATE_CLICK_TEXTURE = "GizmoMenu/gizmo_rotate_click";
        public static string PATH_GIZMO_ROTATE_GRAY_TEXTURE = "GizmoMenu/gizmo_rotate_Gray";

        public static string PATH_GIZMO_MOVE_NORMAL_TEXTURE = "GizmoMenu/gizmo_move_normal";
        public static string PATH_GIZMO_MOVE_HOVER_TEXTURE = "GizmoMenu/gizmo_move_hover";
        public static string PATH_GIZMO_MOVE_CLICK_TEXTURE = "GizmoMenu/gizmo_move_click";
        public static string PATH_GIZMO_MOVE_GRAY_TEXTURE = "GizmoMenu/gizmo_move_Gray";

        public static string PATH_DRAGEXTERNALFILEPATH = "Config/DragFile.ini";

        /// <summary>
        /// Untagged is the tag Unity gives every GameObject by default, so comparing against it
        /// detects objects that carry no custom tag.
        /// </summary>
        public const string TAG_UNTAGGED = "Untagged";
        public const string TAG_IMAGE = "Image"; // 图片类型的3D对象，redo需要
        /// <summary>
        /// Custom tag values mix styles: some carry a Tag prefix (TagGraph), others are bare words
        /// (PhotoWall, Text3D). The value, not the member name, decides the match.
        /// </summary>
        public const string TAG_GRAPH = "TagGraph";
        public const string TAG_TABLE = "TagTable";
        public const string TAG_CHART = "TagChart";
        public const string TAG_CHART_DATA_COLUMN = "TagChartDataColumn";
        public const string TAG_CHART_CONTROL = "TagChartControl";
        public const string TAG_COMBO = "TagCombo";
        public const string TAG_PHOTOWALL = "PhotoWall";
        public const string TAG_DRAGEXTERNALFILE = "DragExternalFile";
        public const string TAG_PAGE_AUDIO = "TagAudio";
        public const string TAG_PAGE_VEDIO = "TagVedio";
        public const string TAG_WORD_CARD = "TagWordCard";
        public const string TAG_SWF = "TagSwf";
        public const string TAG_EXERCISE = "TagExercise";
        public const string TAG_TEXT = "Text";
        public const string TAG_TEXT3D = "Text3D";
        public const string TAG_TEXT_BG = "TextBG";
        public const string TAG_MODEL = "TagModel";
        public const string TAG_NPC = "TagNPC";
        public const string TAG_VRCOURSE = "TagVRCourse";
        public const string TAG_VRRES = "TagVRRes";
        public const string TAG_WEATHER = "TagWeather";
        public const string TAG_LOTTERY = "TagLottery";
        public const string TAG_PUBLICNUM = "TagPublicNum";
        public const string TAG_WECHAT = "TagWechat";
        public const string TAG_OCCUPYING = "Occupying";

        public const string TAG_GIZMO = "TagGizmo";

        public const string TAG_KNOWLEDGECARD = "TagKnowledgeCard";

        public const string TAG_KNOWLEDGECARD_GROUP = "TagKnowledgeCardGroup";

        public const string TAG_FORM = "Form";

        public const string TAG_SUBJECTSYMBOL = "SubjectSymbol";
        public const string TAG_SVG2DSHAPE = "SVG2DShape";

        public const string TAG_PHOTOFRAME_BORDER = "PhotoFrame_Border";
        public const string TAG_ITEM2DMODE = "Item2DMode";
        /// <summary>
        /// Despite the PATH_ prefix, these two point at prefabs under Item/, like the PFB_ITEM_
        /// members.
        /// </summary>
        public const string PATH_DOWNLOAD_OCCUPYING = "Item/ItemOccupying";
        public const string PATH_EFFECT_ITEM = "Item/PageeffectItem";
        public const string VL_LIFE_IDENTIFIER = "00000000-0000-0000-0000-000000000000"; // 认证
        // 3D 右键菜单 资源
        // 素材库里写的地址一定要用Assetbundle名字做一下区分
        public const string AB_ANIMATION = "animation"; // 动画
        /// <summary>
        /// Asset bundle names are all lower case, matching Unity, which stores bundle names in
        /// lower case; a mixed-case value here would not match a built bundle.
        /// </summary>
        public const string AB_CAMVIEWSCALE = "camviewscale";
        public const string AB_CEF = "cef";
        public const string AB_CHART = "chart";
        public const string AB_COMMONTEXTURE = "commontexture";
        public const string AB_CPTOOL = "cptool"; // 学科工具资源
        public const string AB_CURSOR = "cursor"; // 鼠标指针
        public const string AB_DRAGFILE = "dragfile";
        public const string AB_EDITSCENETHEME = "editscenetheme"; // 灯光特效
        public const string AB_EDUCOURSE = "educourse";//教育课程库资源
        public const string AB_EFFECTS = "effects"; // 特效资源
        public const string AB_FLYINGTEXT3D = "flyingtext3d";
        public const string AB_FONT = "font"; // 字体
        public const string AB_GIZMOMENU = "gizmomenu"; // 操作工具栏图标
        public const string AB_GUIDER = "guider"; // 导向标
        public const string AB_HANDLES = "handles"; // 移动、缩放、旋转资源
        public const string AB_HYPERLINK = "hyperlink";
        public const string AB_IMAGECUT = "imagecut";
        public const string AB_ITEM = "item";
        public const string AB_KMOWLEDGECARD = "knowledgecard";
        public const string AB_LEAFEFFECT = "leafeffect";
        public const string AB_LOGO = "logo";
        public const string AB_MATERIALS = "materials"; // 默认天空盒和场景模型材质
        public const string AB_MEDIAPLAYER = "mediaplayer"; // 播放控件
        public const string AB_PANORAMA = "panorama"; // 全景
        public const string AB_PHOTOFRAME = "photoframe";
        public const string AB_PHOTOWALL = "photowall";
        public const string AB_PROFLARES = "proflares";
        public const string AB_RIGHTMENU = "rightmenu"; // 右键菜单下的一些界面
        public const string AB_RUNTIMETRANSFORMGIZMOS = "runtimetransformgizmos"; // 移动、旋转、缩放资源
        public const string AB_SCREENTRANSITIONRES = "screentransitionres";
        public const string AB_SHADER = "shader";
        public const string AB_SHAPE = "shape"; // 图形
        public const string AB_SOUND = "sound"; // 音效
        public const string AB_STAGEBOUNDS = "stagebounds";
        public const string AB_TEXTMESHPRO = "textmeshpro";
        public const string AB_TEXTOUTLINE = "textoutline"; // 描边
        public const string AB_UI = "ui"; // UI
        public const string AB_VLPLAY = "vlplay";
        public const string AB_VOICE = "voice"; // 人声
        public const string AB_WEATHERSYSTEM = "weathersystem"; // 天气
        public const string AB_WORDART = "wordart"; // 艺术字
        public const string AB_FORM = "form";
        public const string AB_EXTERNALMODEL = "externalmodel";//生长模型下载
        /// <summary>
        /// The value, not the member name, is the bundle name: AB_UIFramework resolves to
        /// uiframeres.
        /// </summary>
        public const string AB_UIFramework = "uiframeres";
        /// <summary>
        /// Undo keys are plain identifiers, one per kind of undoable change; UNDO_PHOTOWALL and
        /// TAG_PHOTOWALL share the value PhotoWall, so a dictionary holding both kinds would see
        /// them as one key.
        /// </summary>
        public const string UNDO_SCALE = "Scale";
        public const string UNDO_POSITION = "Position";
        public const string UNDO_ROTATE = "Rotate";
        public const string UNDO_TEXT_INFO = "TextInfo";
        public const string UNDO_TEXT_BACKIMAGE = "TextBackImage";
        public const string UNDO_ACTION = "Action";
        public const string UNDO_IMAGE_PATH = "ImagePath"; // 素材类型改变
        public const string UNDO_SWITCH_PAGE = "SwitchPage";
        public const string UNDO_STENCIL_SCENE = "StencilScene";
        public const string UNDO_USE_STENCIL = "UseStencil";
        public const string UNDO_GESTURE = "Gesture"; // 手势
        public const string UNDO_IMAGE_FRAME = "ImageFrame"; // 照片墙
        public const string UNDO_PHOTOWALL = "PhotoWall";
        public const string UNDO_CHART_TABLE_CELL = "ChartTableCell";
        public const string UNDO_CHART_TABLE_ROWCOLUMN = "ChartTableRowColumn";
        public const string UNDO_CHART_SIZE_SLIDER = "ChartSizeSlider";
        public const string UNDO_PAGE_BACKDROP = "PageBackDrop";

        /// <summary>
        /// Of the three card toggle textures, only the Down path is a static field and the others
        /// are const; the OFF member points at the _hov file.
        /// </summary>
        public const string Card_TEXTURE_TOGGLE_Nor = "KnowledgeCard/Texture/btn_卡片_nor";
        public static string Card_TEXTURE_TOGGLE_Down = "KnowledgeCard/Texture/btn_卡片_pre";
        public const string Card_TEXTURE_TOGGLE_OFF = "KnowledgeCard/Texture/btn_卡片_hov";

        /// <summary>
        /// From here on the change keys are static fields rather than const, so they are resolved
        /// at runtime and any reassignment is seen by every later comparison.
        /// </summary>
        public static string Undo_Video = "Undo_Video";

        public static string CHANGE_VOLUME = "CHANGE_VOLUME";
        public static string Change_SvgFile = "Change_SvgFile";

        public static string Video_RotationChanged = "Video_RotationChanged";
        public static string CardRename = "CardRename";
        public static string Carddelete = "Carddelete";
        public static string CardAdd = "CardAdd";
        public static string ChangeLayout = "ChangeLayout";//知识卡片背景切换
        public static string DeleteCardPage = "DeleteCardPage";//教页式删除操作
        public static string AddCardPage = "AddCardPage";//教页式新建操作

        /// <summary>
        /// OLD_ and NEW_ keys come in five matching pairs (Position, Rotate, Loscare, Width,
        /// Height), and each NEW_ value is its OLD_ value with the prefix swapped, for example
        /// OLD_Width and NEW_Width.
        /// </summary>
        public static string OLD_Position = "OLD_Position";
        public static string OLD_Rotate = "OLD_Rotate";
        public static string OLD_Loscare = "OLD_Loscare";
        public static string OLD_Width = "OLD_Width";
        public static string OLD_Height = "OLD_Height";

        public static string NEW_Position = "NEW_Position";
        public static string NEW_Rotate = "NEW_Rotate";
        public static string NEW_Loscare = "NEW_Loscare";
        public static string NEW_Width = "NEW_Width";
        public static string NEW_Height = "NEW_Height";

        /// <summary>
        /// Built in the static initializer from the user application data folder combined with
        /// Unity's product name, giving a per-product folder such as
        /// &lt;AppData&gt;/&lt;productName&gt;; changing the product name moves it.
        /// </summary>
        public static string PATH_LocalTemp = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.productName);

        /// <summary>
        /// Combines the streaming assets path with a relative config folder. Later static fields
        /// read this value, and C# runs static initializers in textual order, so it must stay
        /// declared before them; otherwise they would pass null to Path.Combine, which throws.
        /// </summary>
        public static string PATH_ConfigDir = System.IO.Path.Combine(Application.streamingAssetsPath, "AIAssistant\\Config");

        /// <summary>
        /// A bare folder name, not combined with any base directory here.
        /// </summary>
        public static string PATH_Dir_Photo = "Photo";

        /// <summary>
        /// Both JSON settings paths are built from PATH_ConfigDir, so moving that folder moves both
        /// files with it.
        /// </summary>
        public static string PATH_PhotoGrapherSetting = System.IO.Path.Combine(PATH_ConfigDir, "PhotoGrapherSetting.json");

        public static string PATH_SettingConfig = System.IO.Path.Combine(PATH_ConfigDir, "Setting.json");

        /// <summary>
        /// Built directly from the streaming assets path and independent of PATH_ConfigDir, with
        /// forward slashes in its relative part.
        /// </summary>
        public static string PATH_AIABPath = System.IO.Path.Combine(Application.streamingAssetsPath, "AIAssistant/AssetBundle/Windows");
        
        /// <summary>
        /// The value is Stack_UIEXit, with a capital X that the member name does not have; string
        /// comparisons must use the value as written.
        /// </summary>
        public static string TAG_Stack_UIExit = "Stack_UIEXit";
        public static string TAG_Stack_TakePhoto = "Stack_TakePhoto";

        //AI助手会话字段
        public static string Txt_GroupPhoto_OpenSpeech = "请站在我身边，对我说“拍照”";
        /// <summary>
        /// Static, so this prompt text can be replaced at runtime; it and the prompt above end with
        /// the same quoted spoken word, so changing the expected word means editing both.
        /// </summary>
        public static string Txt_ShapeFace_OpenSpeech = "好的，请注视摄像头，对我说“拍照”";
    }
}

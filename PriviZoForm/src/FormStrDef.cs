/*
 * Supplies the string names that form code looks up. Four tag properties read a configured value
 * from FormSetting on every access and fall back to Unity's built-in "Untagged" tag when that
 * value is null or empty. The constants give the lowercase group names plus the file names of
 * cursor and line images, prefabs, a material and shaders. Because the getters re-read FormSetting
 * on every call and cache nothing, a tag assigned later is picked up on the next read.
 */
using UnityEngine;

namespace PriviZo.Form{
    public class FormStrDef
    {
        /// <summary>
        /// Both null and "" fall back, so FormTag = "" returns "Untagged", while FormTag = "Board"
        /// returns "Board".
        /// </summary>
        public static string TAG_FORM
        {
            get{
                if(!string.IsNullOrEmpty(FormSetting.FormTag)){
                    return FormSetting.FormTag;
                }else{
                    return "Untagged";
                }
            }
        }

        /// <summary>
        /// Same fallback rule as TAG_FORM, applied to FormSetting.TagGraph.
        /// </summary>
        public static string TAG_GRAPH
        {
            get
            {
                if (!string.IsNullOrEmpty(FormSetting.TagGraph))
                {
                    return FormSetting.TagGraph;
                }
                else
                {
                    return "Untagged";
                }
            }
        }

        /// <summary>
        /// Same fallback rule as TAG_FORM, applied to FormSetting.Text3DTag.
        /// </summary>
        public static string TAG_TEXT3D
        {
            get
            {
                if (!string.IsNullOrEmpty(FormSetting.Text3DTag))
                {
                    return FormSetting.Text3DTag;
                }
                else
                {
                    return "Untagged";
                }
            }
        }

        /// <summary>
        /// Same fallback rule as TAG_FORM, applied to FormSetting.TextTag.
        /// </summary>
        public static string TAG_TEXT
        {
            get
            {
                if (!string.IsNullOrEmpty(FormSetting.TextTag))
                {
                    return FormSetting.TextTag;
                }
                else
                {
                    return "Untagged";
                }
            }
        }

        /// <summary>
        /// These lowercase names carry no extension, unlike the file names below, which include
        /// ".png", ".prefab", ".mat" or ".shader".
        /// </summary>
        public const string AB_FLYINGTEXT3D = "flyingtext3d";

        public const string AB_WORDART = "wordart";

        public const string AB_CURSOR = "cursor";

        public const string NAME_CURSOR_ARROW = "Cursor_arrow.png";

        public const string NAME_CURSOR_VERTICAL = "Cursor_vertical.png";

        public const string NAME_CURSOR_HORIZONTAL = "Cursor_horizontal.png";

        /// <summary>
        /// Unlike the other cursor names, this one has no ".png" extension.
        /// </summary>
        public const string NAME_CURSOR_TABLE = "Cursor_Table";

        public const string NAME_LINE_HORIZONTAL_DOTTED = "card_area0.png";

        public const string NAME_LINE_VERTICAL_DOTTED = "card_area1.png";

        public const string FOMR_MATERIAL_NAME = "FormMat.mat";

        public const string AB_FORM = "form";
        
        public const string NAME_LINE_VERTICAL = "V_PartingLine.prefab";

        public const string NAME_LINE_HORIZONTAL = "H_PartingLine.prefab";

        public const string NAME_FORMITEM = "FormItemPrefab.prefab";

        public const string NAME_TABLE = "Table.prefab";

        public const string SHADER_3DTEXT = "3DTextUGUI.shader";

        public const string SHADER_PANEL = "3DText-PanelUGUI.shader";

        public const string SHADER_WORDART = "3DText-WordArtUGUI.shader";

        public const string SHADER_COMBINEIMAGE = "3DText-WordArtUGUI.shader";
        
    }
}

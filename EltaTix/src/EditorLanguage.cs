/*
 * Supplies localized text: every static property fetches a string from the MultiLanguageManager
 * singleton by a fixed key each time it is read. Some of them first turn the two-character
 * sequence backslash-n in the stored text into a real line break. Nothing is cached, so a caller
 * that keeps a returned string keeps the text of the language that was active when it read it. The
 * end of the class holds plain static strings that are never looked up: file filters, a default
 * tool name, identifier keys whose value equals their own name, and a texture resource path.
 */
using MultiLanguage;

namespace EltaTix
{
    internal partial class MultiLanguageDef
    {
        /// <summary>
        /// The key is spelled Tip_ with that casing while the property is TIP_, so the lookup
        /// string must match the resource table's key, not the property name. Replace turns a
        /// literal backslash followed by n into a newline: a stored value of Start\nnow (ten
        /// characters) comes back as nine characters on two lines.
        /// </summary>
        public static string TIP_BtnBeginPlay{ 
            get{
                  return MultiLanguageManager.Instance.GetStringByID("Tip_BtnBeginPlay").Replace("\\n", "\n");
            }
        }

        /// <summary>
        /// Same Tip_ key casing and newline conversion as the begin-play tip. Stored text with no
        /// backslash-n comes back unchanged.
        /// </summary>
        public static string TIP_BtnNowOnPlay{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("Tip_BtnNowOnPlay").Replace("\\n", "\n");
            }
        }

        /// <summary>
        /// This is the third getter whose key uses the Tip_ prefix, so it cannot be found by
        /// searching for its property name with matching case.
        /// </summary>
        public static string TIP_BtnMorePlay{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("Tip_BtnMorePlay").Replace("\\n", "\n");
            }
        }

        /// <summary>
        /// Menu bar labels skip the newline conversion, so a backslash-n in their stored text would
        /// be shown as those two characters rather than as a line break.
        /// </summary>
        public static string MenuBar_Text_BeginPlay{ 
          get{
                 return MultiLanguageManager.Instance.GetStringByID("MenuBar_Text_BeginPlay");
              }
        }

        public static string MenuBar_Text_NowOnPlay
        {
            get{
                 return MultiLanguageManager.Instance.GetStringByID("MenuBar_Text_NowOnPlay");
              }
        }

        /// <summary>
        /// The action-item tips return the stored text as is unless their getter calls Replace. In
        /// this group only OpenText, Flip, TextFlowLight, Turntable and VariableTurntable convert
        /// backslash-n.
        /// </summary>
        public static string TIP_ActionItemNone{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemNone");
              }
        }


         //进入动画
         public static string TIP_ActionItemEnterFade{ 
            // Like every getter here, this is a fresh manager lookup on each read; a tooltip that
            // should follow a language change has to read the property again rather than reuse an
            // earlier result.
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemEnterFade");
              }
        }

       

        public static string TIP_ActionItemSwing{
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemSwing");
            }
        }

         /// <summary>
         /// OpenText is the only tip in its group that converts backslash-n, so its stored text may
         /// span several lines while its neighbours stay single-line.
         /// </summary>
         public static string TIP_ActionItemOpenText{
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemOpenText").Replace("\\n", "\n");
            }
        }


         //退出动画
         public static string TIP_ActionItemOutFade{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemOutFade");
              }
        }

        /// <summary>
        /// Flip converts backslash-n although the tip before it does not. Adding Replace to a
        /// getter is all it takes for that tip to accept multi-line stored text.
        /// </summary>
        public static string TIP_ActionItemFlip
        {
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemFlip").Replace("\\n", "\n");
            }
        }


        //一直动
        public static string TIP_ActionItemTextFlowLight{
            // This getter and the two turntable getters after it all convert backslash-n.
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemTextFlowLight").Replace("\\n", "\n");
            }
        }

        public static string TIP_ActionItemTurntable
        {
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemTurntable").Replace("\\n", "\n");
            }
        }

         public static string TIP_ActionItemVariableTurntable
         {
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemVariableTurntable").Replace("\\n", "\n");
            }
        }



        //入场
        public static string TIP_ActionItemAppear{ 
            // The entrance group (Appear through BoldShow) and the exit group after it return raw
            // stored text. In both groups each key string matches its property name character for
            // character.
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemAppear");
              }
        }

        public static string TIP_ActionItemFadeIn{ 
            get{
                  return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemFadeIn");
                }
        }

        public static string TIP_ActionItemFlyIn{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemFlyIn");
             }
        }

        public static string TIP_ActionItemWheelIn{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemWheelIn");
             }
        }

        public static string TIP_ActionItemRotateIn{ 
            get{
                 return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemRotateIn");
              }
        }


        public static string TIP_ActionItemJumpIn{ 
            get{
                 return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemJumpIn");
              }
        }

        public static string TIP_ActionItemBlindIn{ 
            get{
                 return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemBlindIn");
              }
        }

        public static string TIP_ActionItemRhombusIn{ 
            get{
                 return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemRhombusIn");
              }
        }

        public static string TIP_ActionItemCircleIn
        {
            get{
                 return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemCircleIn");
              }
        }

        public static string TIP_ActionItemBoxIn{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemBoxIn");
              }
        }

        public static string TIP_ActionItemRotateMoveIn{
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemRotateMoveIn");
            }
        }

        public static string TIP_ActionItemToyCar{
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemToyCar");
            }
        }

         public static string TIP_ActionItemGyroscope
         {
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemGyroscope");
            }
        }

        public static string TIP_ActionItemEnlargeShrink{
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemEnlargeShrink");
            }
        }

        public static string TIP_ActionItemBoldShow{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemBoldShow");
              }
        }




        //退场
        public static string TIP_ActionItemDisappear{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemDisappear");
              }
        }

        public static string TIP_ActionItemFadeOut{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemFadeOut");
              }
        }

        public static string TIP_ActionItemFlyOut{ 
            get{
                 return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemFlyOut");
              }
        }

        public static string TIP_ActionItemWheelOut{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemWheelOut");
              }
        }

        public static string TIP_ActionItemRotateOut{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemRotateOut");
              }
        }

        public static string TIP_ActionItemJumpOut{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemJumpOut");
              }
        }


        /// <summary>
        /// Key and property both spell Blinds with an s, while the entrance tip uses Blind. Each
        /// must be looked up exactly as written rather than derived from its counterpart.
        /// </summary>
        public static string TIP_ActionItemBlindsOut{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemBlindsOut");
              }
        }

        public static string TIP_ActionItemRhombusOut{ 
            get{
                   return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemRhombusOut");
              }
        }

        public static string TIP_ActionItemCircleOut{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemCircleOut");
              }
        }

        public static string TIP_ActionItemBoxOut{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemBoxOut");
              }
        }

        public static string TIP_ActionItemRotateMoveOut{
               get{
                  return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemRotateMoveOut");
              }
        }



        /// <summary>
        /// The six direction tips read raw text with no newline conversion.
        /// </summary>
        public static string TIP_ActionItemMoveUp{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemMoveUp");
              }
        }

        public static string TIP_ActionItemMoveDown{
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemMoveDown");
              }
        }

        public static string TIP_ActionItemMoveLeft{
             get{
                 return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemMoveLeft");
             }
        }

        public static string TIP_ActionItemMoveRight{
             get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemMoveRight");
             }
        }

        public static string TIP_ActionItemMoveRightUp{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemMoveRightUp");
              }
        }

        public static string TIP_ActionItemMoveRightDown{ 
            get{
                return MultiLanguageManager.Instance.GetStringByID("TIP_ActionItemMoveRightDown");
              }
        }


        /// <summary>
        /// Unlike the three button tips at the top, this key keeps the TIP_ prefix, and its text is
        /// newline-converted, so a multi-line label can be stored under it.
        /// </summary>
        public static string TIP_BtnModelResources{
              get{
                  return MultiLanguageManager.Instance.GetStringByID("TIP_BtnModelResources").Replace("\\n", "\n");
              }
        }




        public static string SwitchBeforeFirstPageNotify{ //切换到当前PPT在其他端必须要第一页播放
           get{
               // Returned without newline conversion; the key matches the property name.
               return MultiLanguageManager.Instance.GetStringByID("SwitchBeforeFirstPageNotify");
            }
        }


        //网盘

        //插入
        public static string Ndr_Insert{
            get{
                // The Ndr_ group returns raw stored text throughout. None of its getters converts
                // backslash-n, so any message that needs several lines must hold real line breaks
                // in the stored value.
                return MultiLanguageManager.Instance.GetStringByID("Ndr_Insert");
            }
        }
        public static string Ndr_Preview{
            get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_Preview");
            }
        }

        public static string Ndr_Downloading{
            get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_Downloading");
            }
        }

        //下载
        public static string Ndr_DownloadResource {
            get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_DownloadResource");
            }
        }


        public static string Ndr_InsertSuccess{
            get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_InsertSuccess");
            }
        }
        public static string Ndr_InsertFail{
            get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_InsertFail");
            }
        }
        public static string Ndr_Import3dLocal{
            get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_Import3dLocal");
            }
        }

        public static string Ndr_Import3dOnline{
            get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_Import3dOnline");
            }
        }
        public static string Ndr_3DTitle{
            get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_3DTitle");
            }
        }
         public static string Ndr_Search{
            get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_Search");
            }
        }
        public static string Ndr_ResourceType{
            get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_ResourceType");
            }
        }
        public static string Ndr_AllResource{
            get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_AllResource");
            }
        }

        public static string Ndr_InsertLocalResource{
            get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_InsertLocalResource");
            }
        }
         public static string Ndr_SearchEmpty{
            get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_SearchEmpty");
            }
        }
        public static string Ndr_NetErrorText{
            get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_NetErrorText");
            }
        }
        public static string Ndr_NetErrorLinkText{
            get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_NetErrorLinkText");
            }
        }
        public static string Ndr_Parise{
            get{
                // Ndr_Parise is the lookup key exactly as spelled. Renaming the property alone
                // keeps the lookup working, but changing this string needs the same change in the
                // resource table.
                return MultiLanguageManager.Instance.GetStringByID("Ndr_Parise");
            }
        }
        public static string Ndr_FileSize{
            // Only the label text is returned; any size figure has to be joined to it by the
            // caller.
            get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_FileSize");
            }
        }

        public static string Ndr_NotSupportFilePlay{
              get{
                return MultiLanguageManager.Instance.GetStringByID("Ndr_NotSupportFilePlay");
              }
        }

        public static string Ndr_ResourceError{
             get{
                 return MultiLanguageManager.Instance.GetStringByID("Ndr_ResourceError");
              }
        }

        public static string Ndr_NotSupportFileInsert{
             get{
                  return MultiLanguageManager.Instance.GetStringByID("Ndr_NotSupportFileInsert");
              }
        }

        public static string Ndr_MouseDragRotation{
             get{
                  return MultiLanguageManager.Instance.GetStringByID("Ndr_MouseDragRotation");
              }
        }

        public static string Ndr_PanoramicPreview{
            get{
                  return MultiLanguageManager.Instance.GetStringByID("Ndr_PanoramicPreview");
              }
        }

        public static string Ndr_MiddleScrollZoom{
              get{
                  return MultiLanguageManager.Instance.GetStringByID("Ndr_MiddleScrollZoom");
              }
        }

        public static string Ndr_InitLocation{
            get{
                  return MultiLanguageManager.Instance.GetStringByID("Ndr_InitLocation");
              }
        }




        //工具
    public static string COMMON_DEFAYLT_TOOLNAME = "工具配置模板";

    /// <summary>
    /// The filters are fixed literals, not localized lookups, and are public static fields rather
    /// than constants, so any code may reassign them. Each one holds a label, a NUL character, the
    /// semicolon-separated patterns and a closing NUL. The image filter lists the same five
    /// patterns in its label and in its pattern part.
    /// </summary>
    public static string COMMON_IMAGE_FILE_FILTER = "图片文件(*.jpg;*.png;*.gif;*.bmp;*.jpeg)\0*.jpg;*.png;*.gif;*.bmp;*.jpeg\0";

    /// <summary>
    /// The audio filter lists six patterns, ending with ogg.
    /// </summary>
    public static string COMMON_AUDIO_FILE_FILTER = "音频文件(*.mp3;*.wav;*.wma;*.ape;*.m4a;*.ogg)\0*.mp3;*.wav;*.wma;*.ape;*.m4a;*.ogg\0";

    /// <summary>
    /// The video filter lists twelve patterns. Because ogg also appears in the audio filter, a .ogg
    /// file matches either filter.
    /// </summary>
    public static string COMMON_Video_FILE_FILTER = "视频文件(*.mp4;*.ogv;*.ogg;*.flv;*.mpeg;*.rmvb;*.rm;*.avi;*.mov;*.asf;*.wmv;*.3gp)\0*.mp4;*.ogv;*.ogg;*.flv;*.mpeg;*.rmvb;*.rm;*.avi;*.mov;*.asf;*.wmv;*.3gp\0";

    /// <summary>
    /// The panorama filter drops gif from the general image list, leaving four patterns in a
    /// different order.
    /// </summary>
    public static string COMMON_PANORAMA_IMAGE_FILE_FILTER = "图片文件(*.jpg;*.jpeg;*.png;*.bmp)\0*.jpg;*.jpeg;*.png;*.bmp\0";

    /// <summary>
    /// Single-pattern filter for the 3dpx save format; the label and the pattern part must name the
    /// same extension.
    /// </summary>
    public static string COMMON_3DPPT_FILE_Save_FILTER = "YanYi File(*.3dpx)\0*.3dpx\0";

    /// <summary>
    /// Single-pattern filter for 3dcp files, built in the same label, NUL, pattern, NUL layout.
    /// </summary>
    public static string COMMON_Config_Card_FILE_FILTER = "配置卡文件(*.3dcp)\0*.3dcp\0";



    /// <summary>
    /// Each of these keys has a value equal to its own name, so code comparing against the field or
    /// against the literal gets the same string. The OLD_ and NEW_ sets share the same five
    /// suffixes, Loscare spelling included.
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
    /// Undo_Video, CHANGE_VOLUME and Change_SvgFile follow the same name-equals-value rule despite
    /// their mixed casing, so any string comparison must match the casing shown.
    /// </summary>
    public static string Undo_Video = "Undo_Video";

    public static string CHANGE_VOLUME = "CHANGE_VOLUME";
    public static string Change_SvgFile = "Change_SvgFile";

    /// <summary>
    /// The card and layout keys also equal their names. Carddelete keeps its lowercase d in both
    /// the name and the value.
    /// </summary>
    public static string CardRename = "CardRename";
    public static string Carddelete = "Carddelete";
    public static string CardAdd = "CardAdd";
    public static string ChangeLayout = "ChangeLayout";
    public static string DeleteCardPage = "DeleteCardPage";
    public static string AddCardPage = "AddCardPage";
    /// <summary>
    /// Unlike the keys above, this value is a slash-separated resource path whose last segment is
    /// not ASCII, so it must match the stored asset's name exactly.
    /// </summary>
    public static string Card_TEXTURE_TOGGLE_Down = "UI/Card/btn_卡片_pre";

    }
}

/*
 * Builds the report of what an imported presentation file uses but the app does not support:
 * animations that were not carried over exactly, and fonts missing from the font table. Both
 * managers are fetched per file id through the base class, which sets FileId before any query
 * runs. The animation manager is given its entries through SetAnimData. It keeps only entries
 * whose action still exists on a page of the file and groups them under a readable label built
 * from the animation type and preset id. The font manager scans the characters of every text item
 * against the font table and groups them by font name.
 */
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PriviZo.ActionComponent;
using SylaTec.LO;
using PriviZo.PPTParse;
using DG.Tweening;
using static PriviZo.FlyingText3D.FlyingText;

namespace EltaTix
{
    //依据文字特效解析字体
    static class ParseReportExtension
    {
        //提取所有CharInfo
        public static List<CharInfo> GetAllCharInfo(this ItemText itemText)
        {
            // Flattens the characters of all paragraphs, keeping paragraph order. A null item,
            // null paragraph list, null paragraph or null char list adds nothing, so the result is
            // never null but may be empty.
            List<CharInfo> charList = new List<CharInfo>();
            if (itemText != null && itemText.ParagraphInfo != null)
            {
                for (int i = 0; i < itemText.ParagraphInfo.Count; i++)
                {
                    Paragraph pg = itemText.ParagraphInfo[i];
                    if (pg != null && pg.charInfos != null)
                    {
                        // The list holds the same CharInfo references the paragraphs hold, so
                        // callers that change an entry change the paragraph's character.
                        charList.AddRange(pg.charInfos);
                    }
                }
            }
            return charList;
        }
    }

    /// <summary>
    /// Dropdown entry that carries an ActionTypeID alongside the text and image a Unity dropdown
    /// option already has.
    /// </summary>
    class ParseReportAnimOptionData : Dropdown.OptionData
    {
        public ActionTypeID actionTypeId;
    }

    /// <summary>
    /// 解析报告不支持动画管理
    /// </summary>
    class ParseReportAnimItemMgr : ParseReportItemMgrBase<ParseReportAnimItemMgr>
    {
        /// <summary>
        /// Entries to report for this file, read by both queries below. While the list is null or
        /// empty, those queries return null or false.
        /// </summary>
        private List<UnsupportedAnimation> _animList;

        public void SetAnimData(List<UnsupportedAnimation> data)
        {
            // Stores the caller's list reference as is, so later changes to that list show up in
            // the next query.
            _animList = data;
        }

        /// <summary>
        /// 获取不支持的Item条目(排序过)
        /// </summary>
        /// <returns></returns>
        public List<ParseResultAnimItemData> GetUnsupportedScrollItem()
        {
            // Returns null, not an empty list, when nothing was set, so callers must check for
            // null. Otherwise the result is a list that may still be empty.
            if (_animList == null || _animList.Count == 0)
            {
                return null;
            }
            // Collects the actions currently on every page of the file. An entry whose action is
            // no longer there fails the List.Contains test below and is left out of the report.
            var allActionList = new List<PriviZo.ActionComponent.ActionData>();
            var file = FileManager.Instance.GetFileById(FileId);
            for (int i = 0; i < file.PageCount; i++)
            {
                var page = file.GetPage(i);
                allActionList.AddRange(FileManager.Instance.GetActions(file, page));
            }
            List<ParseResultAnimItemData> infoList = new List<ParseResultAnimItemData>();

            // Groups entries by display label. The first entry with a given label creates the
            // group and later ones only add their action. For example, two wipe entrances and one
            // fly-in entrance give two groups, the first holding two actions, listed in order of
            // first appearance.
            for (int i = 0; i < _animList.Count; i++)
            {
                var anim = _animList[i];
                if (anim == null || anim.actionData == null)
                {
                    continue;
                }
                if (!allActionList.Contains(anim.actionData))
                {
                    continue;
                }
                // Entries without original animation data are skipped without a log, even though
                // their action is still in the file.
                var oriAnimData = anim.oriAnimData;
                if (oriAnimData != null)
                {
                    var oldAnimName = GetUnsupportedAnimName(oriAnimData);
                    if (string.IsNullOrEmpty(oldAnimName))
                    {
                        continue;
                    }
                    // Label matching is an exact string comparison over the groups built so far,
                    // so the lookup cost grows with the number of distinct labels.
                    var parseInfo = infoList.Find(x => x.oldAnimName == oldAnimName);
                    if (parseInfo == null)
                    {
                        // The group's target type comes from the first matching entry's
                        // actionTemplateId, parsed as an ActionTypeID member name. Enum.Parse
                        // throws if the string names no member. Later entries with the same label
                        // never change this value.
                        parseInfo = new ParseResultAnimItemData
                        {
                            oldAnimName = oldAnimName,
                            newActionID = (ActionTypeID)(System.Enum.Parse(typeof(ActionTypeID), anim.actionData.actionTemplateId)),
                        };
                        infoList.Add(parseInfo);
                    }
                    // Every kept entry's action goes into its group, including the one that
                    // created the group.
                    parseInfo.AddActionInfo(anim.actionData);
                }
            }
            return infoList;
        }


        /// <summary>
        /// 是否有不支持的Item条目
        /// </summary>
        /// <returns></returns>
        public bool HasUnsupportedItem()
        {
            // Unlike the listing above, this returns false when the file is not found. It also
            // ignores oriAnimData, so it can answer true for entries the listing would skip. It
            // stops at the first entry whose action is still in the file.
            if (_animList == null || _animList.Count == 0)
            {
                return false;
            }
            var file = FileManager.Instance.GetFileById(FileId);
            if (file == null)
            {
                return false;
            }
            var allActionList = new List<PriviZo.ActionComponent.ActionData>();
            for (int i = 0; i < file.PageCount; i++)
            {
                var page = file.GetPage(i);
                allActionList.AddRange(FileManager.Instance.GetActions(file, page));
            }
            for (int i = 0; i < _animList.Count; i++)
            {
                if (allActionList.Contains(_animList[i].actionData))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Static, so it can label any AnimData without a manager instance.
        /// </summary>
        public static string GetUnsupportedAnimName(AnimData animData)
        {
            // Result has the form type label, hyphen, name. For an exit animation with preset id
            // ooo-exit-wipe, it is the exit type label, a hyphen and the wipe name. An unknown
            // preset keeps the raw id as the name and logs a warning.
            var animPresetId = animData.AnimPresetId;
            string animType = null;
            string animName = null;
            // Only the four types shown have their own label and name table. Any other type uses
            // its enum name as the label and always takes the raw-id path with a warning.
            switch (animData.AnimType)
            {
                case AnimType.ENTRANCE:
                    animType = "进入效果";
                    animName = GetEntranceAnimName(animPresetId);
                    break;
                case AnimType.EMPHASIS:
                    animType = "强调效果";
                    animName = GetEmphasisAnimName(animPresetId);
                    break;
                case AnimType.EXIT:
                    animType = "退出效果";
                    animName = GetExitAnimName(animPresetId);
                    break;
                case AnimType.MOTIONPATH:
                    animType = "动作路径";
                    animName = GetMotionPathAnimName(animPresetId);
                    break;
                default:
                    animType = animData.AnimType.ToString();
                    break;
            }
            // A null or empty name covers both unmapped presets and unhandled types. If
            // animPresetId is also null, the concatenation leaves the name part empty after the
            // hyphen.
            if (string.IsNullOrEmpty(animName))
            {
                animName = animPresetId;
                Debug.LogWarning("暂未解析的动画:" + animPresetId);
            }
            return animType + "-" + animName;
        }

        /// <summary>
        /// Maps entrance preset ids to display names. Matching is exact and case-sensitive, and any
        /// id not listed returns null, which the caller turns into the raw id.
        /// </summary>
        static string GetEntranceAnimName(string animPresetId)
        {
            switch (animPresetId)
            {
                case "ooo-entrance-venetian-blinds":
                    return "百叶窗";
                case "ooo-entrance-wipe":
                    return "擦除";
                case "ooo-entrance-appear":
                    return "出现";
                case "ooo-entrance-fly-in":
                    return "飞入";
                case "ooo-entrance-box":
                    return "盒状";
                case "ooo-entrance-diagonal-squares":
                    return "阶梯状";
                case "ooo-entrance-diamond":
                    return "菱形";
                case "ooo-entrance-wheel":
                    return "轮子";
                case "ooo-entrance-split":
                    return "劈裂";
                case "ooo-entrance-checkerboard":
                    return "棋盘";
                case "ooo-entrance-peek-in":
                    return "切入";
                case "ooo-entrance-plus":
                    return "十字形扩展";
                case "ooo-entrance-random-bars":
                    return "随机线条";
                case "ooo-entrance-dissolve-in":
                    return "内向溶解";
                case "ooo-entrance-wedge":
                    return "楔入";
                case "ooo-entrance-circle":
                    return "圆形扩展";
                case "ooo-entrance-fade-in":
                    return "淡出";
                case "ooo-entrance-fade-in-and-zoom":
                    return "缩放";
                case "ooo-entrance-fade-in-and-swivel":
                    return "旋转";
                case "ooo-entrance-expand":
                    return "展开";
                case "ooo-entrance-turn-and-grow":
                    return "翻转式由远及近";
                case "ooo-entrance-spin-in":
                    return "回旋";
                case "ooo-entrance-zoom":
                    return "基本缩放";
                case "ooo-entrance-ascend":
                    return "上浮";
                case "ooo-entrance-stretchy":
                    return "伸展";
                case "ooo-entrance-rise-up":
                    return "升起";
                case "ooo-entrance-descend":
                    return "下浮";
                case "ooo-entrance-compress":
                    return "压缩";
                case "ooo-entrance-center-revolve":
                    return "中心旋转";
                case "ooo-entrance-bounce":
                    return "弹跳";
                case "ooo-entrance-boomerang":
                    return "飞旋";
                case "ooo-entrance-float":
                    return "浮动";
                case "ooo-entrance-whip":
                    return "挥鞭式";
                case "ooo-entrance-swivel":
                    return "基本旋转";
                case "ooo-entrance-flip":
                    return "空翻";
                case "ooo-entrance-spiral-in":
                    return "螺旋飞入";
                case "ooo-entrance-curve-up":
                    return "曲线向上";
                case "ooo-entrance-pinwheel":
                    return "玩具风车";
                case "ooo-entrance-falling-in":
                    return "下拉";
                case "ooo-entrance-movie-credits":
                    return "字幕式";
                case "ooo-entrance-fly-in-slow":
                    return "缓慢进入";
                case "ooo-entrance-flash-once":
                    return "闪烁一次";
                case "ooo-entrance-ease-in":
                    return "渐入";
                case "ooo-entrance-colored-lettering":
                    return "颜色打字机";
                case "ooo-entrance-breaks":
                    return "光速";
                case "ooo-entrance-glide":
                    return "滑翔";
                case "ooo-entrance-sling":
                    return "投掷";
                case "ooo-entrance-thread":
                    return "线形";
                case "ooo-entrance-random":
                    return "随机效果";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Emphasis counterpart of the entrance table, with the same exact matching and null for
        /// unlisted ids.
        /// </summary>
        static string GetEmphasisAnimName(string animPresetId)
        {
            switch (animPresetId)
            {
                case "ooo-emphasis-grow-and-shrink":
                    return "放大/缩小";
                case "ooo-emphasis-fill-color":
                    return "填充颜色";
                case "ooo-emphasis-transparency":
                    return "透明";
                case "ooo-emphasis-spin":
                    return "陀螺旋";
                case "ooo-emphasis-line-color":
                    return "线条颜色";
                case "ooo-emphasis-font-color":
                    return "字体颜色";
                case "ooo-emphasis-lighten":
                    return "变淡";
                case "ooo-emphasis-complementary-color":
                    return "补色";
                case "ooo-emphasis-complementary-color-2":
                    return "补色2";
                case "ooo-emphasis-desaturate":
                    return "不饱和";
                case "ooo-emphasis-contrasting-color":
                    return "对比色";
                case "ooo-emphasis-color-blend":
                    return "对象颜色";
                case "ooo-emphasis-color-over-by-word":
                    return "画笔颜色";
                case "ooo-emphasis-bold-flash":
                    return "加粗闪烁";
                case "ooo-emphasis-darken":
                    return "加深";
                case "ooo-emphasis-flash-bulb":
                    return "脉冲";
                case "ooo-emphasis-reveal-underline":
                    return "下划线";
                case "ooo-emphasis-flicker":
                    return "彩色脉冲";
                case "ooo-emphasis-grow-with-color":
                    return "彩色延伸";
                case "ooo-emphasis-teeter":
                    return "跷跷板";
                case "ooo-emphasis-shimmer":
                    return "闪现";
                case "ooo-emphasis-wave":
                    return "波浪形";
                case "ooo-emphasis-bold-reveal":
                    return "加粗展示";
                case "ooo-emphasis-blink":
                    return "闪烁";
                case "ooo-emphasis-font-size":
                    return "更改字号";
                case "ooo-emphasis-font":
                    return "更改字体";
                case "ooo-emphasis-font-style":
                    return "更改字形";
                case "ooo-emphasis-color-over-by-letter":
                    return "彩色波纹";
                case "ooo-emphasis-vertical-highlight":
                    return "垂直突出";
                case "ooo-emphasis-blast":
                    return "爆炸";
                case "ooo-emphasis-style-emphasis":
                    return "样式强调";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Exit counterpart of the entrance table. Several exit ids share a display name with their
        /// entrance twin, so labels stay distinct only through the type prefix.
        /// </summary>
        static string GetExitAnimName(string animPresetId)
        {
            switch (animPresetId)
            {
                case "ooo-exit-venetian-blinds":
                    return "百叶窗";
                case "ooo-exit-wipe":
                    return "擦除";
                case "ooo-exit-fly-out":
                    return "飞出";
                case "ooo-exit-box":
                    return "盒状";
                case "ooo-exit-diagonal-squares":
                    return "阶梯状";
                case "ooo-exit-diamond":
                    return "菱形";
                case "ooo-exit-wheel":
                    return "轮子";
                case "ooo-exit-split":
                    return "劈裂";
                case "ooo-exit-checkerboard":
                    return "棋盘";
                case "ooo-exit-peek-out":
                    return "切出";
                case "ooo-exit-plus":
                    return "十字形扩展";
                case "ooo-exit-random-bars":
                    return "随机线条";
                case "ooo-exit-dissolve":
                    return "向外溶解";
                case "ooo-exit-disappear":
                    return "消失";
                case "ooo-exit-wedge":
                    return "楔入";
                case "ooo-exit-circle":
                    return "圆形扩展";
                case "ooo-exit-fade-out":
                    return "淡出";
                case "ooo-exit-contract":
                    return "收缩";
                case "ooo-exit-fade-out-and-zoom":
                    return "缩放";
                case "ooo-exit-boomerang":
                    return "旋转";
                case "ooo-exit-collapse":
                    return "层叠";
                case "ooo-exit-spin-out":
                    return "回旋";
                case "ooo-exit-zoom":
                    return "基本缩放";

                case "ooo-exit-ascend":
                    return "上浮";
                case "ooo-exit-stretchy":
                    return "伸缩";
                case "ooo-exit-turn-and-grow":
                    return "收缩并旋转";
                case "ooo-exit-sink-down":
                    return "下沉";
                case "ooo-exit-descend":
                    return "下浮";
                case "ooo-exit-center-revolve":
                    return "中心旋转";
                case "ooo-exit-bounce":
                    return "弹跳";
                case "ooo-exit-fade-out-and-swivel":
                    return "飞旋";
                case "ooo-exit-float":
                    return "浮动";
                case "ooo-exit-whip":
                    return "挥鞭式";
                case "ooo-exit-swivel":
                    return "基本旋转";

                case "ooo-exit-flip":
                    return "空翻";
                case "ooo-exit-spiral-out":
                    return "螺旋飞出";
                case "ooo-exit-pinwheel":
                    return "玩具风车";
                case "ooo-exit-swish":
                    return "下拉";
                case "ooo-exit-curve-down":
                    return "向下曲线";
                case "ooo-exit-movie-credits":
                    return "字幕式";
                case "ooo-exit-crawl-out":
                    return "缓慢移出";
                case "ooo-exit-flash-once":
                    return "闪烁一次";
                case "ooo-exit-ease-out":
                    return "渐出";
                case "ooo-exit-colored-lettering":
                    return "颜色打字机";
                case "ooo-exit-breaks":
                    return "光速";
                case "ooo-exit-glide":
                    return "滑翔";
                case "ooo-exit-sling":
                    return "投掷";
                case "ooo-exit-thread":
                    return "线形";
                case "ooo-exit-random":
                    return "随机效果";


                default:
                    return null;
            }
        }

        /// <summary>
        /// Motion path table. Unlike the other three tables, it also maps an empty preset id to a
        /// fixed name.
        /// </summary>
        static string GetMotionPathAnimName(string animPresetId)
        {
            switch (animPresetId)
            {
                case "ooo-motionpath-octagon":
                    return "八边形";
                case "ooo-motionpath-8-point-star":
                    return "八角星";
                case "ooo-motionpath-equal-triangle":
                    return "等边三角形";
                case "ooo-motionpath-oval":
                    return "橄榄球形";
                case "ooo-motionpath-teardrop":
                    return "泪滴形";
                case "ooo-motionpath-diamond":
                    return "菱形";
                case "ooo-motionpath-hexagon":
                    return "六边形";
                case "ooo-motionpath-6-point-star":
                    return "六角星";
                case "ooo-motionpath-parallelogram":
                    return "平行四边形";
                case "ooo-motionpath-4-point-star":
                    return "四角星";
                case "ooo-motionpath-trapezoid":
                    return "梯形";
                case "ooo-motionpath-pentagon":
                    return "五边形";
                case "ooo-motionpath-5-point-star":
                    return "五角星";
                case "ooo-motionpath-heart":
                    return "心形";
                case "ooo-motionpath-crescent-moon":
                    return "新月形";
                case "ooo-motionpath-circle":
                    return "圆形扩展";
                case "ooo-motionpath-square":
                    return "正方形";
                case "ooo-motionpath-right-triangle":
                    return "直角三角形";
                case "ooo-motionpath-s-curve-1":
                    return "S形曲线1";
                case "ooo-motionpath-s-curve-2":
                    return "S形曲线2";
                case "ooo-motionpath-wave":
                    return "波浪形";
                case "ooo-motionpath-spring":
                    return "弹簧";
                case "ooo-motionpath-diagonal-up-right":
                    return "对角线向右上";
                case "ooo-motionpath-diagonal-down-right":
                    return "对角线向右下";
                case "ooo-motionpath-funnel":
                    return "漏斗";
                case "ooo-motionpath-spiral-right":
                    return "螺旋向右";
                case "ooo-motionpath-spiral-left":
                    return "螺旋向左";
                case "ooo-motionpath-decaying-wave":
                    return "衰减波";
                case "ooo-motionpath-zigzag":
                    return "弯弯曲曲";
                case "ooo-motionpath-up":
                    return "向上";
                case "ooo-motionpath-arc-up":
                    return "向上弧线";
                case "ooo-motionpath-turn-up":
                    return "向上转";
                case "ooo-motionpath-down":
                    return "向下";
                case "ooo-motionpath-arc-down":
                    return "向下弧线";
                case "ooo-motionpath-stairs-down":
                    return "向下阶梯";
                case "ooo-motionpath-turn-down":
                    return "向下转";
                case "ooo-motionpath-right":
                    return "向右";
                case "ooo-motionpath-bounce-right":
                    return "向右弹跳";
                case "ooo-motionpath-arc-right":
                    return "向右弧线";
                case "ooo-motionpath-turn-up-right":
                    return "向右上转";
                case "ooo-motionpath-curvy-right":
                    return "向右弯曲";
                case "ooo-motionpath-turn-down-right":
                    return "向右下转";
                case "ooo-motionpath-left":
                    return "向左";
                case "ooo-motionpath-bounce-left":
                    return "向左弹跳";
                case "ooo-motionpath-arc-left":
                    return "向左弧线";
                case "ooo-motionpath-curvy-left":
                    return "向左弯曲";
                case "ooo-motionpath-heartbeat":
                    return "心跳";
                case "ooo-motionpath-sine-wave":
                    return "正弦波";
                case "ooo-motionpath-vertical-figure-8":
                    return "垂直数字8";
                case "ooo-motionpath-bean":
                    return "豆荚";
                case "ooo-motionpath-peanut":
                    return "花生";
                case "ooo-motionpath-pointy-star":
                    return "尖角星";
                case "ooo-motionpath-loop-de-loop":
                    return "涟漪";
                case "ooo-motionpath-swoosh":
                    return "飘扬形";
                case "ooo-motionpath-inverted-triangle":
                    return "三角结";
                case "ooo-motionpath-clover":
                    return "十字形扩展";
                case "ooo-motionpath-figure-8-four":
                    return "双八串接";
                case "ooo-motionpath-horizontal-figure-8":
                    return "水平数字8";
                case "ooo-motionpath-curved-x":
                    return "弯曲的X";
                case "ooo-motionpath-curvy-star":
                    return "弯曲的星形";
                case "ooo-motionpath-curved-square":
                    return "圆角正方形";
                case "ooo-motionpath-inverted-square":
                    return "正方形结";
                case "ooo-motionpath-neutron":
                    return "中子";
                case "ooo-motionpath-buzz-saw":
                    return "圆锯";
                // An empty preset id gets its own label here, so a motion path with no preset id
                // does not reach the raw-id warning branch.
                case "":
                    return "自定义路径";
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// 解析报告不支持字体管理
    /// </summary>
    class ParseReportFontItemMgr : ParseReportItemMgrBase<ParseReportFontItemMgr>
    {
        /// <summary>
        /// Cached list of the font table's keys, filled on first access to _sysFontList. Fonts
        /// added to the table later are not seen by this manager.
        /// </summary>
        private List<string> _list;
        private List<string> _sysFontList
        {
            get
            {
                if (_list == null)
                {
                    _list = FontInfo.Keys.ToList();
                }
                return _list;
            }
        }

        // key 字体名; value 该字体所有itemText
        private Dictionary<string, List<ItemText>> _fontItemDic = new Dictionary<string, List<ItemText>>();

        /// <summary>
        /// Returns the text items recorded under a font name by GetUnsupportedScrollItem, or null
        /// if that name was never recorded, so it depends on that method having run first. A null
        /// name makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public List<ItemText> GetUnsupportedItemText(string oldFontFamilyName)
        {
            List<ItemText> textList = null;
            _fontItemDic.TryGetValue(oldFontFamilyName, out textList);
            return textList;
        }

        /// <summary>
        /// 获取不支持的Item条目(排序过)
        /// </summary>
        /// <returns></returns>
        public List<ParseResultFontItemData> GetUnsupportedScrollItem()
        {
            // Walks every item on every page. Only ItemText items are inspected, and each of their
            // characters is checked against the font table.
            List<ParseResultFontItemData> infoList = new List<ParseResultFontItemData>();
            var file = FileManager.Instance.GetFileById(FileId);
            for (int i = 0; i < file.PageCount; i++)
            {
                var page = file.GetPage(i);
                var items = page.ListItems;
                if (items == null)
                {
                    continue;
                }
                for (int j = 0; j < items.Count; j++)
                {
                    var item = items[j];
                    // Items of any other type, including any that hold text in another form, are
                    // not checked.
                    if (!(item is ItemText))
                    {
                        continue;
                    }
                    var text = item as ItemText;
                    var charList = text.GetAllCharInfo();
                    // Per-item flag. Only the first character that reaches the recording step
                    // registers this item in _fontItemDic, under that character's font. An item
                    // mixing two missing fonts is therefore recorded under the first one only.
                    var isDealedItemText = false;
                    //相同字体itemText 只保存一次
                    for (int k = 0; k < charList.Count; k++)
                    {
                        var charInfo = charList[k];
                        string fontFamilyName = charInfo.richInfo.fontFamilyName;
                        // Looks for an existing group first. Only when there is none does the font
                        // table decide: a font that is in the table makes the character skip
                        // everything below.
                        var textData = infoList.Find(x => x.oldFontName == fontFamilyName);
                        if (textData == null)
                        {
                            if (!_sysFontList.Contains(fontFamilyName))
                            {
                                // New groups start with a fixed default replacement font name.
                                // Only newFontName is set here.
                                textData = new ParseResultFontItemData { newFontName = "微软雅黑" };

                                infoList.Add(textData);
                            }
                            else
                            {
                                //字体可用
                                continue;
                            }
                        }
                        // Every character reaching this point goes into its group, so a group
                        // collects all characters of its font across all pages.
                        textData.AddCharInfo(charInfo);

                        if (!isDealedItemText)
                        {
                            isDealedItemText = true;
                            // This class never clears _fontItemDic, so each call appends to the
                            // lists built by earlier calls.
                            if (!_fontItemDic.ContainsKey(fontFamilyName))
                            {
                                _fontItemDic[fontFamilyName] = new List<ItemText>();
                            }
                            _fontItemDic[fontFamilyName].Add(text);
                        }

                    }
                }
            }
            return infoList;
        }

        /// <summary>
        /// 是否含有不支持的字体
        /// </summary>
        /// <returns></returns>
        public bool HasUnsupportedItem()
        {
            // Returns false for an empty id or unknown file. Otherwise it scans pages, items and
            // paragraphs, skipping null pages, item lists, non-text items and paragraph lists, and
            // returns true at the first character whose font is not a font table key.
            if (string.IsNullOrEmpty(FileId))
            {
                return false;
            }
            var file = FileManager.Instance.GetFileById(FileId);
            if(file == null)
            {
                return false;
            }
            for (int j = 0; j < file.PageCount; j++)
            {
                var page = file.GetPage(j);
                if (page == null)
                {
                    continue;
                }
                var items = page.ListItems;
                if (items == null)
                {
                    continue;
                }
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    if (item == null || !(item is ItemText))
                    {
                        continue;
                    }
                    var textItem = item as ItemText;
                    if(textItem.ParagraphInfo == null)
                    {
                        continue;
                    }
                    for (int p = 0; p < textItem.ParagraphInfo.Count; p++)
                    {
                        // The null-conditional passes a null char list for a null paragraph, and
                        // the overload below treats that as having no unsupported font.
                        if (HasUnsupportedFont(textItem.ParagraphInfo[p]?.charInfos))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Stops at the first character with a missing font. A null or empty list gives false.
        /// </summary>
        bool HasUnsupportedFont(List<CharInfo> charList)
        {
            if(charList != null)
            {
                for (int i = 0; i < charList.Count; i++)
                {
                    if (HasUnsupportedFont(charList[i]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        bool HasUnsupportedFont(CharInfo charInfo)
        {
            // A character counts as unsupported when its font family name is not among the cached
            // font table keys. List.Contains compares strings exactly and case-sensitively.
            string fontFamilyName = charInfo.richInfo.fontFamilyName;
            return !_sysFontList.Contains(fontFamilyName);
        }

    }
}

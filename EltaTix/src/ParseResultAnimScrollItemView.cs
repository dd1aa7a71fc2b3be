/*
 * Renders one row of a list that maps an original animation name to a replacement action picked
 * from a dropdown. OnRefresh takes the row's ParseResultAnimItemData, shows the old name, sets the
 * dropdown up once per view, and refills its options on every refresh. The options come from a
 * static list that all rows share; it is built lazily, with sprites loaded from an asset bundle.
 * The user's pick is kept in _newActionID, apart from the item data, so HasChange and GetNewAnim
 * report the pending choice while GetActionDatas returns the row's original actions.
 */
using LordeMex;
using EltaTix.UI;
using PriviZo.ActionComponent;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    class ParseResultAnimScrollItemView : CustomScrollItemView
    {
        /// <summary>
        /// 打开该窗口的计数
        /// 用于窗口的资源的更新
        /// 在所有窗口都关闭后，才释放相关资源
        /// </summary>
        static int count = 0;

        /// <summary>
        /// Bundle file the option sprites are loaded from. It is shared by all instances and set
        /// again before each rebuild of the option list.
        /// </summary>
        static string _animAbPath;

        /// <summary>
        /// True when the dropdown selection differs from the ID the item data arrived with. This
        /// view never updates the item data itself.
        /// </summary>
        public bool HasChange()
        {
            return _itemData.newActionID != _newActionID;
        }

        /// <summary>
        /// 获取动画数据
        /// </summary>
        /// <returns></returns>
        public List<ActionData> GetActionDatas()
        {
            return _itemData.animList;
        }

        public ActionTypeID GetNewAnim()
        {
            return _newActionID;
        }

        /// <summary>
        /// Raises the counter shared by every row view and sets the bundle path that GetAnim reads
        /// sprites from.
        /// </summary>
        void Awake()
        {
            count++;
            _animAbPath = Application.streamingAssetsPath + "/ThirdPlugins/3DPPTEditor/actionicon.ab";
        }

        /// <summary>
        /// Lowers the same counter. Once it is back to zero, the shared option list and bundle path
        /// are cleared, and GetActionList rebuilds both on its next call.
        /// </summary>
        void Start()
        {
            count--;
            if (count == 0)
            {
                _animList = null;
                _animAbPath = null;
            }
        }

        /// <summary>
        /// Set by each OnRefresh, so the getters above need a refresh first.
        /// </summary>
        private ParseResultAnimItemData _itemData;

        /// <summary>
        /// Pending selection: seeded from the item data on refresh and overwritten by
        /// DropdownValueChanged.
        /// </summary>
        private ActionTypeID _newActionID;

        private CustomDropdown _animDropdown;

        protected override void OnRefresh(IScrollItemData viewData)
        {
            base.OnRefresh(viewData);
            // View data that is null or of another type both give null here and are rejected by
            // the exception below.
            _itemData = viewData as ParseResultAnimItemData;
            if (_itemData == null)
                throw new ArgumentNullException("itemData");
            Text oldEffectNameText = transform.Find("OldEffectName").GetComponent<Text>();
            oldEffectNameText.text = _itemData.oldAnimName;

            // Resets the pending choice from the item data, discarding any selection left from an
            // earlier refresh of this view.
            _newActionID = _itemData.newActionID;

            //添加动画下拉框渲染
            Transform dropdownRoot = transform.Find("Dropdown");
            _animDropdown = dropdownRoot.GetComponent<CustomDropdown>();
            // The dropdown is configured only when the component is missing, so the child lookups
            // and listeners are added once per view instead of stacking up on every refresh.
            if (_animDropdown == null)
            {
                _animDropdown = dropdownRoot.gameObject.AddComponent<CustomDropdown>();
                _animDropdown.captionText = _animDropdown.transform.Find("Label").GetComponent<Text>();
                _animDropdown.captionImage = _animDropdown.transform.Find("Ico").GetComponent<Image>();
                _animDropdown.template = _animDropdown.transform.Find("Template") as RectTransform;
                Transform itemRoot = _animDropdown.template.Find("Viewport/Content/Item/");
                _animDropdown.itemText = itemRoot.Find("Item Label").GetComponent<Text>();
                _animDropdown.itemImage = itemRoot.Find("Ico").GetComponent<Image>();
                _animDropdown.onValueChanged.AddListener(DropdownValueChanged);
                _animDropdown.onShowDropDownList.AddListener(() =>
                {
                    ParseReportStatistic.ShowAnimList();
                });
            }
            // The same list instance is used for every row; see GetActionList.
            List<ParseReportAnimOptionData> options = GetActionList();
            // Options are replaced on each refresh.
            _animDropdown.ClearOptions();
            _animDropdown.AddOptions(options.ConvertAll(x => (Dropdown.OptionData)x));
            // Matches by action ID. If the ID is not in the list (index -1), the dropdown value is
            // left as it is. Setting value to a different index makes Unity's Dropdown raise
            // onValueChanged, which writes the same ID back into _newActionID.
            int selectIndex = options.FindIndex(x => x.actionTypeId == _newActionID);
            if (selectIndex > -1)
            {
                _animDropdown.value = selectIndex;
            }
        }


        private void DropdownValueChanged(int value)
        {
            // Maps the chosen index back to its option to read the action ID; indexes follow the
            // order built in GetSupportedAnimList.
            ParseReportAnimOptionData animOption = _animDropdown.GetOptionData(value) as ParseReportAnimOptionData;
            _newActionID = animOption.actionTypeId;
        }

        /// <summary>
        /// 动画列表
        /// </summary>
        private static List<ParseReportAnimOptionData> _animList;

        /// <summary>
        /// Builds the shared list on first use or after Start has cleared it. The bundle path is
        /// set first because Start may have nulled it and GetAnim needs it.
        /// </summary>
        private List<ParseReportAnimOptionData> GetActionList()
        {
            if (_animList == null)
            {
                _animAbPath = Application.streamingAssetsPath + "/ThirdPlugins/3DPPTEditor/actionicon.ab";
                _animList = GetSupportedAnimList();
            }
            return _animList;
        }

        /// <summary>
        /// Option order fixes the dropdown indexes: the "none" entry sits at index 0, followed by
        /// entrance, emphasis, exit and motion-path effects. Each entry pairs an action ID, a
        /// display label and a sprite name inside the bundle.
        /// </summary>
        private List<ParseReportAnimOptionData> GetSupportedAnimList()
        {
            List<ParseReportAnimOptionData> ItemAnimList = new List<ParseReportAnimOptionData>();
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_None, "无", "Action_Item_None"));

            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_Appear, "进入-出现", "Action_Item_Appear"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_FadeIn, "进入-淡入", "Action_Item_FadeIn"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_FlyIn, "进入-飞入", "Action_Item_FlyIn"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_WheelIn, "进入-轮子", "Action_Item_WheelIn"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_RotateIn, "进入-旋转", "Action_Item_RotateIn"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_JumpIn, "进入-弹跳", "Action_Item_JumpIn"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_BlindsIn, "进入-百叶窗", "ActionItemBlindIn"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_RhombusIn, "进入-菱形",  "ActionItemRhombusIn"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_CircleIn, "进入-圆形扩展",  "ActionItemCircleIn"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_BoxIn, "进入-盒状",  "ActionItemBoxIn"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_RotateMoveIn, "进入-飞旋",  "ActionItemRotateMoveIn"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ACTIONITEM_TOYCAR, "进入-玩具风车",  "ActionItemToyCar"));

            ItemAnimList.Add(GetAnim(ActionTypeID.Action_Item_Gyroscope, "强调-陀螺旋", "Action_Item_Gyroscope"));
            ItemAnimList.Add(GetAnim(ActionTypeID.Action_Item_EnlargeShrink, "强调-放大缩小", "Action_Item_EnlargeShrink"));
            ItemAnimList.Add(GetAnim(ActionTypeID.Action_Item_BoldShow, "强调-加粗展示", "Action_Item_BoldShow"));

            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_Disappear, "退出-消失", "Action_Item_Disappear"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_FadeOut, "退出-淡出", "Action_Item_FadeOut"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_FlyOut, "退出-飞出", "Action_Item_FlyOut"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_WheelOut, "退出-轮子", "Action_Item_WheelOut"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_RotateOut, "退出-旋转", "Action_Item_RotateOut"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_JumpOut, "退出-弹跳", "Action_Item_JumpOut"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_BlindsOut, "退出-百叶窗",  "ActionItemBlindsOut"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_RhombusOut, "退出-菱形",  "ActionItemRhombusOut"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_CircleOut, "退出-圆形扩展",  "ActionItemCircleOut"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_BoxOut, "退出-盒状",  "ActionItemBoxOut"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_RotateMoveOut, "退出-飞旋",  "ActionItemRotateMoveOut"));

            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_MoveUp, "动作路径-向上", "ActionItemMoveUp"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_MoveDown, "动作路径-向下", "ActionItemMoveDown"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_MoveLeft, "动作路径-向左", "ActionItemMoveLeft"));
            ItemAnimList.Add(GetAnim(ActionTypeID.ActionItem_MoveRight, "动作路径-向右", "ActionItemMoveRight"));
            ItemAnimList.Add(GetAnim(ActionTypeID.Action_Item_MoveRuteup, "动作路径-对角线向右上", "Action_Item_MoveRightUp"));
            ItemAnimList.Add(GetAnim(ActionTypeID.Action_Item_MoveRuteDown, "动作路径-对角线向右下", "ActionItemMoveRightDown"));
            return ItemAnimList;
        }

        /// <summary>
        /// Loads the sprite named imgName plus ".png" from the bundle at _animAbPath, so that field
        /// must be set before the call.
        /// </summary>
        private ParseReportAnimOptionData GetAnim(ActionTypeID actionTypeID, string animName, string imgName)
        {
            ParseReportAnimOptionData animOptionData = new ParseReportAnimOptionData();
            animOptionData.actionTypeId = actionTypeID;
            animOptionData.text = animName;
            animOptionData.image = LoadAssetsByAssetBundle.Instance.LoadAsset<Sprite>(_animAbPath, imgName + ".png");
            return animOptionData;
        }
    }
}

/*
 * Builds and drives a collapsible bar of tag toggles for the scene preview. Awake finds the child
 * widgets by path, then builds one flow row per tag category and one toggle per tag from
 * ScenePreviewDataManager data for the current language. The bar is either collapsed behind a
 * mask, scrolled to the row of the selected tag, or expanded with the mask off. Selecting a toggle
 * raises OnSelectTag, sends a statistics event and collapses the bar again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MultiLanguage;
using PriviZo.Statistic;
using SylaTec;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace EltaTix
{
    public class ScenePreviewTagBar : UIBehaviour
    {
        private Button _downBtn;
        private Button _upBtn;
        private Button _bigUpBtn;
        private Toggle _allToggle;
        private Mask _mask;
        private ToggleGroup _toggleGroup;
        private VerticalLayoutGroup _verticalLayoutGroup;
        private GameObject _smallBg;
        private GameObject _bigBg;
        /// <summary>
        /// Receives the selected tag's text, or null when the all toggle is chosen.
        /// </summary>
        public  event Action<string>  OnSelectTag;

        protected override void Awake()
        {
            base.Awake();

            _mask = transform.FindComponent<Mask>("Mask");
            _allToggle = transform.FindComponent<Toggle>("Mask/AllToggle",OnValueChangedEvent);
            _downBtn = transform.FindComponent<Button>("DownBtn",OnDownBtnClickedEvent);
            _upBtn = transform.FindComponent<Button>("UpBtn",OnUpBtnClickedEvent);
            // BigUpBtn is looked up under the parent object, not this one; it is hidden here and
            // shown only while the list is expanded.
            _bigUpBtn = transform.parent.FindComponent<Button>("BigUpBtn",OnUpBtnClickedEvent);
            _bigUpBtn.gameObject.SetActive(false);
            _toggleGroup = GetComponent<ToggleGroup>();
            _verticalLayoutGroup = transform.FindComponent<VerticalLayoutGroup>("Mask/VerticalLayoutGroup");
            _smallBg = transform.Find("Bg1").gameObject;
            _bigBg = transform.Find("Mask/VerticalLayoutGroup/Bg2").gameObject;
            
            // Runs last because it needs the layout group and toggle references found above.
            CreatTags();
        }

        private void OnDownBtnClickedEvent()
        {
            ShowAllTagList(true);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenuBar_Themescene_TagDown]);
        }


        private void OnUpBtnClickedEvent()
        {
            ShowAllTagList(false);
        }

        public void SelectAllToggle()
        {
            _allToggle.isOn = true;
            ShowAllTagList(false);
        }

        /// <summary>
        /// The first row and first TagItem under each row act as templates and are reused before
        /// any clones are made. Rows are all created in the first loop and filled in the second, so
        /// each cloned row copies a template row that still holds a single TagItem.
        /// </summary>
        private void CreatTags()
        {
            var dict = ScenePreviewDataManager.Instance.GetTagDict(MultiLanguageManager.Instance.CurrentLanguageType);
            var flowList = new List<Transform>();
            var tagInfos = dict.Keys.ToArray();

            var firstFlowLayout = _verticalLayoutGroup.transform.Find("FlowLayoutGroup");
            var firstFlowLayoutGroup = firstFlowLayout.GetComponent<FlowLayoutGroup>();
            firstFlowLayoutGroup.SpacingX = 30;
            firstFlowLayoutGroup.padding.top = 10;
            firstFlowLayoutGroup.padding.bottom =10;
            
            for (var i = 0; i < tagInfos.Length; i++)
            {
                Transform flow;
                if (i == 0)
                {
                    flow =firstFlowLayout;
                }
                else
                {
                    flow = Instantiate(firstFlowLayout);
                    flow.SetParent(firstFlowLayout.parent,false);
                }
                var text = flow.FindComponent<Text>("TagName");
                text.text = tagInfos[i].Name +":";
                // Forces a layout pass so sizeDelta reflects the new label text before its width
                // is read below.
                LayoutRebuilder.ForceRebuildLayoutImmediate(text.rectTransform);
                    
                var flowLayout = flow.GetComponent<FlowLayoutGroup>();
                flowLayout.SpacingX = 30;
                flowLayout.padding.top = 10;
                flowLayout.padding.bottom =10;
                // Indents the tags past the label, e.g. a label 80 wide with SpacingX 30 gives a
                // left padding of 110.
                flowLayout.padding.left =(int)(text.rectTransform.sizeDelta.x +flowLayout.SpacingX);
                flowList.Add(flow);
                
            }

            for (var i = 0; i < tagInfos.Length; i++)
            {
                var flow = flowList[i];
                var toggle = flow.Find("TagItem");
                var list = dict[tagInfos[i]];
                for (var j = 0; j < list.Count; j++)
                {
                    Transform clone;
                    if (j == 0)
                    {
                        clone = toggle;
                    }
                    else
                    {
                        clone = Instantiate(toggle);
                        clone.SetParent(toggle.parent,false);
                    }
                    clone.GetComponent<Text>().text = list[j].Name;
                    // Each cloned toggle gets its own listener.
                    clone.GetComponent<Toggle>().onValueChanged.AddListener(OnValueChangedEvent);
                }
            }
            ShowAllTagList(false);
        }

        /// <summary>
        /// Off events are ignored, so switching toggles handles only the toggle that turned on.
        /// </summary>
        private void OnValueChangedEvent(bool isOn)
        {
            if (!isOn) return;
            var toggles = _toggleGroup.ActiveToggles().ToArray();
            if (toggles.Length != 0)
            {
                var toggle = toggles[0];
                var text = toggle.GetComponent<Text>().text;
                // The statistics map below still records the all toggle's own text, while
                // listeners receive null for it.
                OnSelectTag?.Invoke(toggle == _allToggle ? null : text);
                var clickdata = new Dictionary<string, string>()
                {
                    { "SceneTag", text}
                };
                StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenuBar_Themescene_TagSwitch],clickdata);
            }
            ShowAllTagList(false);
        }

        /// <summary>
        /// Expanded shows the whole list from the top; collapsed lets the mask show only the part
        /// at the selected tag.
        /// </summary>
        public void ShowAllTagList(bool showAll)
        {
            _mask.enabled = !showAll;
            _smallBg.SetActive(!showAll);
            _bigBg.SetActive(showAll);
            _downBtn.gameObject.SetActive(!showAll);
            _upBtn.gameObject.SetActive(showAll);
            _bigUpBtn.gameObject.SetActive(showAll);
            if (showAll)
            {
               
                _verticalLayoutGroup.transform.localPosition = Vector3.zero;
                var groups = _verticalLayoutGroup.GetComponentsInChildren<FlowLayoutGroup>();
                
                foreach (var group in groups)
                {
                    
                    var tagName = group.transform.Find("TagName");
                    if (tagName)
                    {
                      
                        // Moves each row label down by the row's top padding so it lines up with
                        // the first line of tags.
                        tagName.localPosition = new Vector3(tagName.localPosition.x, -group.padding.top, tagName.localPosition.z);
                     
                    }
                } 
            }
            else
            {
                var toggles = _toggleGroup.ActiveToggles().ToArray();
                if (toggles.Length != 0 && toggles[0] != _allToggle )
                {
                   
                    var toggle = toggles[0].transform;
                    // Adds the row's offset because the toggle's position is relative to its row.
                    var pos = toggle.localPosition + toggle.parent.localPosition;
                    var flow = toggle.parent.GetComponent<FlowLayoutGroup>();
                    // flow?.padding.top makes the sum nullable, so a row without a FlowLayoutGroup
                    // gives an offset of 0 and drops the vertical padding too.
                    var y = (_verticalLayoutGroup.padding.top + flow?.padding.top) ?? 0;
                    // Shifts the list up so the selected row sits at the top of the mask, e.g.
                    // toggle y -40 in a row at y -120 with paddings 5 and 10 gives y = 160 - 15 =
                    // 145.
                    _verticalLayoutGroup.transform.localPosition = new Vector3(0,-pos.y - y, 0);
                    var tagName = toggle.parent.Find("TagName");
                    if (tagName)
                    {
                        // Moves the label to the selected toggle's line, which may be a wrapped
                        // line below the row's first one, so it stays visible beside it.
                        tagName.localPosition = new Vector3(tagName.localPosition.x, toggle.localPosition.y, tagName.localPosition.z);
                  
                    }
                }
                else
                {
                    _verticalLayoutGroup.transform.localPosition = Vector3.zero;
                 
                }
            }
           
        }
        public void SetLanguage()
        {
            _allToggle.GetComponent<Text>().text = "全部";
            // Indents every row past the all toggle plus 10, e.g. a toggle 60 wide gives a left
            // padding of 70.
            _verticalLayoutGroup.padding.left = (int)_allToggle.GetComponent<RectTransform>().sizeDelta.x + 10;
        }
    }
}
